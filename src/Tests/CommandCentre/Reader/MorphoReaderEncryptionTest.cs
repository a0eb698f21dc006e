/*
 * Lists biometric readers of item type 102 whose communications are not encrypted and rates the
 * result Critical when any are found. DoTestAsync sends one batch that picks its SELECT at run
 * time. GenerateResults turns the returned rows into reader items for the details. Both query
 * branches return ID and Name, ordered by name.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Results;
using System.Collections.Generic;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Data.Common;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    [TestID("02DD0F76-5570-4916-BB39-34355B300106")]
    class MorphoReaderEncryptionTest : Test
    {
        /// <summary>
        /// Holds only the id and name passed to Item, so each detail entry carries those two
        /// values.
        /// </summary>
        private class MorphoReader : Item
        {
            public MorphoReader(int id, string name) : base(id, name) { }
        }

        public MorphoReaderEncryptionTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for Morpho Readers that have disabled encrypted communications. If any are found, the test is flagged with Critical Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.Critical };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // When BiometricReader has an EncryptCommunications column, only rows where it is 0
            // are returned. When it does not, every non-deleted type-102 reader with HomeServerID
            // 0 is returned and therefore flagged. Both SELECTs run through EXEC, so the branch
            // that names the column is compiled only when the column exists.
            return await DatabaseHelper.ExecuteQueryAndProcess(
           @"
IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'BiometricReader' AND COLUMN_NAME = 'EncryptCommunications')
	EXEC('SELECT ft.ID, ft.Name 
			FROM BiometricReader br
			INNER JOIN FTItem ft on ID = FTItemID
			INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
			WHERE br.EncryptCommunications = 0 AND ft.TypeID = 102 
					AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
			ORDER BY ft.Name')
ELSE 
	EXEC('SELECT ft.ID, ft.Name 
			FROM BiometricReader br
			INNER JOIN FTItem ft on ID = FTItemID
			INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
			WHERE ft.TypeID = 102 AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
			ORDER BY ft.Name')",
                GenerateResults
           );
        }

        /// <summary>
        /// Severity and the recommendation are set from HasRows before reading, so one returned
        /// reader is enough for Critical. Three rows give a flagged count of 3, while no rows leave
        /// severity None, an empty list and a count of 0.
        /// </summary>
        private async Task<TestResult> GenerateResults(SqlDataReader morphoDataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            var summary = new Dictionary<string, object>();
            var details = new Dictionary<string, object>();

            var morphoReaders = new List<MorphoReader>();

            if (morphoDataReader.HasRows)
            {
                severity = Severity.Critical;
                recommendations.Add("Enable encrypted communications on Morpho Readers.");
                while (await morphoDataReader.ReadAsync())
                {
                    var id = (int)morphoDataReader[0];
                    // Name is read as a nullable string, while ID is cast straight to int.
                    var name = (string?)morphoDataReader[1];

                    morphoReaders.Add(new MorphoReader(id, name));
                }
            }

            var flaggedMorphoReadersCount = morphoReaders.Count;

            summary.Add("Number of Morpho Readers not configured for encrypted communications", morphoReaders.Count);
            details.Add("Morpho Readers not configured for encrypted communications", morphoReaders);

            return new TestResult(flaggedMorphoReadersCount, severity, recommendations, summary, details);
        }
    }
}
