/*
 * Lists card types with a non-zero BadgeNumberFormat and flags them at Medium severity.
 * DoTestAsync passes the query to DatabaseHelper.ExecuteQueryAndProcess. GenerateResults reads the
 * id and name of each row into a WiegandCardType, and the resulting list supplies the count,
 * summary and details of the TestResult.
 */
using System.Collections.Generic;

using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using NLog;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Card
{
    [TestID("A71FC3B9-2E35-4E64-BA61-6D2E48C90E03")]
    internal class SchindlerWiegandCardTest : Test
    {
        public SchindlerWiegandCardTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.ExtendedUnknown;
        }

        protected override string GetDescription()
        {
            return "Checks for Card Types that have a SchindlerId associated with the use of Wiegand technology. " +
                   "If any such Card Types are found, the test is flagged with Medium Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Medium };
        }

        protected override Task<TestResult> DoTestAsync()
        {
            // Rows pass through @CardTypeTable, so the final SELECT always returns the same two
            // columns. When CardType has no BadgeNumberFormat column, the INSERT is skipped and an
            // empty result comes back, which yields None. EXEC keeps the reference to that column
            // out of the compiled batch. Only items that are not deleted and have HomeServerID 0
            // are copied, and the final SELECT sorts them by name.
            string query = $@"DECLARE @CardTypeTable TABLE (id int, name varchar(max))
IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'CardType' AND COLUMN_NAME = 'BadgeNumberFormat')
	INSERT INTO @CardTypeTable 	EXEC('SELECT ft.ID, ft.Name
							   		FROM FTItem ft
									INNER JOIN CardType ct on ct.FTItemID = ft.ID
									WHERE ct.BadgeNumberFormat != 0 AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0')
SELECT * FROM @CardTypeTable
ORDER BY name";

            return DatabaseHelper.ExecuteQueryAndProcess(query, GenerateResults);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader cardDataReader)
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            List<WiegandCardType> wiegandCardTypes = new List<WiegandCardType>();
            // Severity and the recommendation are set once from HasRows, before any row is read.
            if (cardDataReader.HasRows)
            {
                severity = Severity.Medium;
                recommendations.Add(
                    "Look into using MIFARE DESFire, PIV or Zalmelin Mobile Credentials and disable Schindler Wiegand support on readers.");

                while (await cardDataReader.ReadAsync())
                {
                    // Reads by position: column 0 is the int id and column 1 the name from the
                    // table variable's varchar column.
                    var id = (int)cardDataReader[0];
                    var name = (string)cardDataReader[1];
                    wiegandCardTypes.Add(new WiegandCardType(id, name));
                }
            }

            var numberOfWiegandCardTypes = wiegandCardTypes.Count;

            summary.Add("Number of Card Types configured for Wiegand via SchindlerID", wiegandCardTypes.Count);
            details.Add("Card Types configured for Wiegand via SchindlerID", wiegandCardTypes);

            return new TestResult(numberOfWiegandCardTypes, severity, recommendations, summary, details);
        }

        private class WiegandCardType : Item
        {
            public WiegandCardType(int id, string name) : base(id, name)
            {
            }
        }
    }
}
