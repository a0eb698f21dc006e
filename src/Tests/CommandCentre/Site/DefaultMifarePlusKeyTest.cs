using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
	/// <summary>
	/// Tests whether the system is using the default site key
	/// </summary>
	[TestID("D5A98899-25CB-4694-BD6E-3E614763E125")]
	class DefaultMifarePlusKeyTest : Test
	{
		/// <summary>
		/// The constructor for the <see cref="DefaultMifarePlusKeyTest"/> class.
		/// </summary>
		/// <param name="testParams">The parameters for the test.</param>
		public DefaultMifarePlusKeyTest(ITestParams testParams) : base(testParams) { }

		/// <summary>
		/// Gets the category of the test.
		/// </summary>
		/// <returns>Returns the category of the test.</returns>
		protected override Category GetCategory()
		{
			return Category.Configuration;
		}

		/// <summary>
		/// Gets a description of the target and purpose of this test.
		/// </summary>
		/// <returns>Human-readable description of the test.</returns>
		protected override string GetDescription()
		{
			return "Checks whether the system is using the default site key for MIFARE® DESFire and Plus cards. " +
				"If the default site key is enabled, " +	"the test is flagged with High Severity.";
		}

		/// <summary>
		/// Gets the possible severities for this test.
		/// </summary>
		/// <returns>A collection of the possible severities for this test.</returns>
		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity> { Severity.None, Severity.High };
		}

		/// <summary>
		/// Gets the name of the test.
		/// </summary>
		/// <returns>Returns the name of the test.</returns>
        public override string GetTestName()
        {
            return "Default MIFARE® DESFire / Plus Key Test";
        }

		/// <summary>
		/// Runs the implmentation of the test.
		/// </summary>
		/// <returns>Returns the result of the test.</returns>
		protected override Task<TestResult> DoTestAsync()
		{
			// Newer schemas hold a UseDefaultKey flag. Older ones infer the default key when the
			// newest key version in the history has a NULL EncryptedKey, which gives 1, otherwise
			// 0.
			const string query = @"DECLARE @sql varchar(max)
                  IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'SingleValues' AND COLUMN_NAME = 'UseDefaultKey')
	                SET @sql = N'SELECT UseDefaultKey FROM SingleValues'
                  ELSE
                    SET @sql = N'Select Top 1 Case When EncryptedKey is Null Then 1 Else 0 End From MifareSiteKeyHistory Order by KeyVersion Desc'
                  EXEC(@sql)";

			return DatabaseHelper.ExecuteQueryAndProcess(query, ProcessKeys);
		}

		private async Task<TestResult> ProcessKeys(System.Data.SqlClient.SqlDataReader mifareDataReader)
		{
			var flaggedItemCount = 0;
			var severity = Severity.None;
			var recommendations = new List<string>();
			var summary = new Dictionary<string, object>();
			var details = new Dictionary<string, object>();

			// Only the first row is used. HasRows is still valid after ReadAsync, so an empty
			// result leaves usingDefaultKey false.
			await mifareDataReader.ReadAsync();

			var usingDefaultKey = false;

			if (mifareDataReader.HasRows)
			{
				// Any non-zero value means the default key is in use. The value must arrive as an
				// int for GetInt32 to succeed.
				usingDefaultKey = mifareDataReader.GetInt32(0) != 0;
			}

			summary.Add("Using Default MIFARE® Plus/DESFire Key Seed", usingDefaultKey);
			// The details key carries the explanation, and the value repeats the flag.
			details.Add("MIFARE® Plus/DESFire Key Seed is known to have been compromised", usingDefaultKey);

			if (usingDefaultKey)
			{
				// The site key is a single setting, so at most one item is ever flagged.
				flaggedItemCount = 1;
				severity = Severity.High;
				recommendations.Add("Generate a custom site key (From version 8.30 T-Series readers can be configured to update the keys " +
					"on the users MIFARE® DESFire cards to migrate away from the default key. MIFARE® Plus cards along with other cards " +
					"prior to version 8.30 would need to be re-encoded to update the site keys).");
			}

			return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
		}
	}
}
