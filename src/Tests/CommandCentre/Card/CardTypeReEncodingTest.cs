/*
 * Flags undeleted local card types that allow re-encoding. The T-SQL is assembled inside the
 * batch: the AllowReEncode filter is appended only when CardType has that column. On a schema
 * without the column, every undeleted local card type is returned and flagged. GenerateResults
 * turns each row into a CardType, sets High severity when any row exists, and reports the count
 * and list.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Card
{
    /**
     * Card Type Re-Encoding
     */
    [TestID("D58E04C4-7C77-4EB5-B3C3-F9DE0AC2EA57")]
    internal class CardTypeReEncodingTest : Test
    {
        public CardTypeReEncodingTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        public override string GetTestName()
        {
            return "Card Type Re-Encoding Test";
        }

        protected override string GetDescription()
        {
            return "Checks for Card Types that have re-encoding enabled. If any are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.High };
        }

        protected override Task<TestResult> DoTestAsync()
        {
            // The base SELECT is kept in @sql and run through EXEC. This way the ct.AllowReEncode
            // reference is only parsed when the IF has added it. The ORDER BY is appended last so
            // it follows the optional filter.
            return DatabaseHelper.ExecuteQueryAndProcess($"DECLARE @sql varchar(max) = N'SELECT ft.ID, ft.Name\r\n" +
                                                         $"\t\t\t\t\t\t\t  FROM CardType ct\r\n" +
                                                         $"\t\t\t\t\t\t\t  INNER JOIN FTItem ft on ft.ID = ct.FTItemID\r\n" +
                                                         $"\t\t\t\t\t\t\t  INNER JOIN FTItemType fttype on ft.TypeID = fttype.ID\r\n" +
                                                         $"\t\t\t\t\t\t\t  WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0'\r\n" +
                                                         $"IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'CardType' AND COLUMN_NAME = 'AllowReEncode')\r\n" +
                                                         $"\tSET @sql = @sql + N' AND ct.AllowReEncode = 1'\r\n" +
                                                         $"SET @sql = @sql + N' ORDER BY ft.Name'\r\n" +
                                                         $"EXEC(@sql)", GenerateResults, true);
        }

        private async Task<TestResult> GenerateResults(System.Data.SqlClient.SqlDataReader cardReEncodingDataReader)
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            List<CardType> reEncodingCardTypes = new List<CardType>();
            // Any returned row makes the result High. An empty reader leaves severity None, no
            // recommendation and a count of 0.
            if (cardReEncodingDataReader.HasRows)
            {
                severity = Severity.High;
                recommendations.Add("Disable re-encoding on Card Types.");
                while (await cardReEncodingDataReader.ReadAsync())
                {
                    // The query selects only ID and Name, so no type column is read here, unlike
                    // the inactivity test.
                    int id = (int)cardReEncodingDataReader[0];
                    string name = (string)cardReEncodingDataReader[1];

                    reEncodingCardTypes.Add(new CardType(id, name));
                }
            }

            int numCtWithReEncodingEnabled = reEncodingCardTypes.Count;

            summary.Add("Number of re-encoding Card Types", reEncodingCardTypes.Count);
            details.Add("Re-encoding Card Types", reEncodingCardTypes);

            return new TestResult(numCtWithReEncodingEnabled, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Holds only id and name, since this query returns no item type to resolve.
        /// </summary>
        private class CardType : Item
        {
            public CardType(int id, string name) : base(id, name)
            {
            }
        }

    }
}
