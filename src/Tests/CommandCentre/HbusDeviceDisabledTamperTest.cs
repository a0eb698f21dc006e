/*
 * Finds HBUS terminals and I/O boards whose tamper input is disabled and reports them at Medium
 * severity. DoTestAsync hands a schema-tolerant SQL query to DatabaseHelper, which calls
 * GenerateResults with the reader. GenerateResults turns each row into a DisabledTamperDevice,
 * resolving its type name through CCNTResourceManager.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
	[TestID("F0D7DE19-F191-46B8-955E-EE636467B66B")]
	class HbusDeviceDisabledTamperTest : Test
	{
		public HbusDeviceDisabledTamperTest(ITestParams testParams) : base(testParams) { }

		protected override Category GetCategory()
		{
			return Category.ExtendedUnknown;
		}

		protected override string GetDescription()
		{
			return "Checks for HBUS Terminals and I/O with disabled tampers. If any such devices are found, the test is flagged with Medium Severity.";
		}

		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity>() { Severity.None, Severity.Medium };
		}

		protected override Task<TestResult> DoTestAsync()
		{
			// The dynamic SQL starts from an empty SELECT TOP 0 so that the UNION always has an id
			// column. Each table is added only when its DisableTamper column exists, so a schema
			// without those columns yields no rows instead of an error. Results are limited to
			// undeleted items with HomeServerID 0, ordered by name.
			string hbusDisableTamperDeviceQuery = @"DECLARE @IdTable TABLE (id int)
DECLARE @sql varchar(max) = N'SELECT TOP 0 ID FROM FTItem'
IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'HBUSTerminals' AND COLUMN_NAME = 'DisableTamper')
	SET @sql = @sql + N' UNION SELECT hbust.FTItemID FROM HBUSTerminals hbust WHERE hbust.DisableTamper = 1'
IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'HBUSIOBoards' AND COLUMN_NAME = 'DisableTamper')
	SET @sql = @sql + N' UNION SELECT hbusio.FTItemID FROM HBUSIOBoards hbusio WHERE hbusio.DisableTamper = 1'
INSERT INTO @IdTable EXEC(@sql)
SELECT ft.ID, ft.Name, fttype.NameKeyCode
FROM FTItem ft
INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
WHERE ft.HomeServerID = 0 AND ft.DeletionTime IS NULL AND 
ft.ID in (SELECT * FROM @IdTable) 
ORDER BY ft.Name";

			return DatabaseHelper.ExecuteQueryAndProcess(hbusDisableTamperDeviceQuery, GenerateResults);
		}

		private async Task<TestResult> GenerateResults(SqlDataReader hbusDeviceDataReader)
		{
			Severity severity = Severity.None;
			ICollection<string> recommendations = new List<string>();
			IDictionary<string, object> summary = new Dictionary<string, object>();
			IDictionary<string, object> details = new Dictionary<string, object>();
			var disabledTamperDevices = new List<DisabledTamperDevice>();

			// Severity is raised as soon as any row exists, before the rows are read.
			if (hbusDeviceDataReader.HasRows)
			{
				severity = Severity.Medium;

				while (await hbusDeviceDataReader.ReadAsync())
				{
					// Column order follows the SELECT: ID, Name, then the type's NameKeyCode,
					// which is read as an int key.
					int ftItemID = (int)hbusDeviceDataReader[0];
					string name = (string)hbusDeviceDataReader[1];
					string type = CCNTResourceManager.Instance.GetTypeName((int)hbusDeviceDataReader[2]);

					disabledTamperDevices.Add(new DisabledTamperDevice(ftItemID, name, type));

				}
				recommendations.Add("Enable tampers on all HBUS Terminals and I/O devices.");
			}

			// The failure count is the number of devices found, and zero means the test passed
			// with severity None.
			int failedEvaluation = disabledTamperDevices.Count;

			summary.Add("Number of devices with disabled tampers", disabledTamperDevices.Count);
			details.Add("Devices with disabled tampers", disabledTamperDevices);

			return new TestResult(failedEvaluation, severity, recommendations, summary, details);
		}

		private class DisabledTamperDevice : TypedItem
		{
			public DisabledTamperDevice(int id, string name, string type) : base(id, name, type)
			{
			}
		}
	}
}
