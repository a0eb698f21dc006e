/*
 * Lists HBUS terminals and HBUS contact readers whose logon credential pair differs from the
 * required one. The query returns only failing devices. GenerateResults marks any result High and
 * lists each device by id and name.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;


namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.ReaderAndTokens
{
    [TestID("A475048D-C1C9-4A98-B6FC-77833901628C")]
    internal class T2xLogonCredentialsTest : ReadersAndTokensTestBase
    {
        public T2xLogonCredentialsTest(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return $"Readers & Tokens: Logon Credentials for HBUS Terminals set to Card + PIN";
        }

        protected override string GetDescription()
        {
            return $"Check that all HBUS Terminal devices have their Logon Credentials set to Card + PIN.";
        }

        protected override Task<TestResult> DoReaderAndTokensTestAsync()
        {
            // A device passes only when LogonCredential1 is 0 and LogonCredential2 is 1. A
            // mismatch in either column lists it, for example 0 and 2, or 1 and 1. Only
            // non-deleted items of the two HBUS types with HomeServerID 0 are considered.
            return DatabaseHelper.ExecuteQueryAndProcess(
                $@"SELECT ft.ID, ft.Name
FROM HBusTerminals ht
INNER JOIN FTItem ft on ft.ID = ht.FTItemID
WHERE ft.DeletionTime IS NULL
    AND ft.HomeServerID = 0
    AND ft.TypeID in ({(int)MileVo.FTItemType.HBUSTerminal},{(int)MileVo.FTItemType.HBUSContactReader})
    AND (ht.LogonCredential1 <> 0 OR ht.LogonCredential2 <> 1)",
                GenerateResults,
                true);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader dataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            var hbusTerminals = new List<HBusTerminal>();
            // Any row raises High with one recommendation; with no rows severity stays None and
            // the count is 0.
            if (dataReader.HasRows)
            {
                severity = Severity.High;
                recommendations.Add($"Ensure all HBUS Terminals have Card + PIN logon set");
                while (await dataReader.ReadAsync())
                {
                    var id = (int)dataReader[0];
                    var name = (string)dataReader[1];
                    hbusTerminals.Add(new HBusTerminal(id, name));
                }
            }

            // Both entries are written even with no failures, so the report always shows the count
            // and the list.
            summary.Add($"Number of HBUS Terminals which do not require CARD + PIN for logon", hbusTerminals.Count);
            details.Add($"HBUS Terminals that do not require CARD + PIN for logon", hbusTerminals);

            return new TestResult(hbusTerminals.Count, severity, recommendations, summary, details);
        }
        /// <summary>
        /// Device record for the details list; it is separate from the class of the same name in
        /// T2xFailedLogonLockoutTest because each is private and nested.
        /// </summary>
        private class HBusTerminal : Item
        {
            public HBusTerminal(int id, string name) : base(id, name)
            {
            }
        }
    }
}
