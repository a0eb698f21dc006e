/*
 * Lists card types that have no PIN configured, run only when CPNI Readers and Tokens mode is on.
 * The base class gates the run. DoReaderAndTokensTestAsync queries non-deleted card-type items
 * with HomeServerID 0 and PinLength 0, and GenerateResults turns the rows into a High-severity
 * result.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;


namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.ReaderAndTokens
{
    [TestID("B3A6305C-4E6B-46E4-8890-67C37AA2E837")]
    internal class ReadersAndTokensCardTypePins : ReadersAndTokensTestBase
    {
        public ReadersAndTokensCardTypePins(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return $"Readers & Tokens: Use PINs on all Card Types";
        }

        protected override string GetDescription()
        {
            return $"Check for Card Types that do not have ‘Use PINs’ enabled. If any are found, the test is flagged as High Severity.";
        }

        protected override Task<TestResult> DoReaderAndTokensTestAsync()
        {
            // Each returned row is one failing card type; PinLength 0 is the only setting tested,
            // and the TypeID filter keeps other item kinds out of the join.
            return DatabaseHelper.ExecuteQueryAndProcess(
                $@"SELECT ft.ID, ft.Name
FROM CardType ct
INNER JOIN FTItem ft on ft.ID = ct.FTItemID
WHERE ft.DeletionTime IS NULL
    AND ft.HomeServerID = 0
    AND ft.TypeID = {(int)MileVo.FTItemType.CardType}
    AND ct.PinLength = 0",
                GenerateResults,
                true);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader dataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            var noPinCardTypes = new List<CardType>();
            // Any row at all makes the result High with a single recommendation; with no rows
            // severity stays None.
            if (dataReader.HasRows)
            {
                severity = Severity.High;
                recommendations.Add($"Enable ‘Use PINs’ on all card types.");
                while (await dataReader.ReadAsync())
                {
                    var id = (int)dataReader[0];
                    var name = (string)dataReader[1];
                    noPinCardTypes.Add(new CardType(id, name));
                }
            }

            // Both entries are added even with no failures, so a passing run still reports a count
            // of 0 and an empty list.
            summary.Add($"Number of Card Types not 'Using PINs'", noPinCardTypes.Count);
            details.Add($"Non-PINs Card Types", noPinCardTypes);

            return new TestResult(noPinCardTypes.Count, severity, recommendations, summary, details);
        }
        /// <summary>
        /// Lets the details list hold each card type's id and name through the Item base.
        /// </summary>
        private class CardType : Item
        {
            public CardType(int id, string name) : base(id, name)
            {
            }
        }

    }
}
