/*
 * Lists HBUS terminals and HBUS contact readers that override the site lockout defaults with
 * weaker values. The query returns only failing devices, and GenerateResults turns any rows into a
 * High-severity result. The site defaults themselves are checked by
 * T2xFailedLogonLockoutSiteDefaultsTest.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;


namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.ReaderAndTokens
{
    [TestID("C7159912-0FAA-4329-9EC2-C69FBDF859A1")]
    internal class T2xFailedLogonLockoutTest : ReadersAndTokensTestBase
    {
        public T2xFailedLogonLockoutTest(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return $"Readers & Tokens: Failed logon lockout for HBUS terminals";
        }

        protected override string GetDescription()
        {
            return "Check that all HBUS Terminal devices are set to use the site default settings for Failed Logon Lockout settings, or has at least the below settings configured:\r\n•\tLockout for 90 seconds after failed logon attempts is enabled\r\n•\tNumber of failed logon attempts is set to 3 or less\r\n•\tNumber of failed subsequent failed logon attempts is set to 1";
        }

        protected override Task<TestResult> DoReaderAndTokensTestAsync()
        {
            // Devices with RepeatedLogonUseDefaults 1 are skipped because they follow the site
            // defaults. A device that overrides them fails when lockout is off, failed attempts
            // exceed 3, or subsequent attempts exceed 1. These are the same limits as the
            // constants in T2xFailedLogonLockoutSiteDefaultsTest, so an override of 5 attempts
            // with lockout on is listed.
            return DatabaseHelper.ExecuteQueryAndProcess(
                $@"SELECT ft.ID, ft.Name
FROM HBUSTerminals ht
INNER JOIN FTItem ft on ft.ID = ht.FTItemID
WHERE ft.DeletionTime IS NULL
    AND ft.HomeServerID = 0
    AND ft.TypeID in ({(int)MileVo.FTItemType.HBUSTerminal},{(int)MileVo.FTItemType.HBUSContactReader})
    AND ht.RepeatedLogonUseDefaults <> 1
    AND (ht.EnableLockout = 0 OR ht.FailedLogonAttempt > 3 OR ht.SubsequentFailedLogonAttempt > 1)",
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
            // Any row raises High with one recommendation; with no rows severity stays None.
            if (dataReader.HasRows)
            {
                severity = Severity.High;
                recommendations.Add($"Set all HBUS Terminal to use Failed logon lockout site default");
                while (await dataReader.ReadAsync())
                {
                    var id = (int)dataReader[0];
                    var name = (string)dataReader[1];
                    hbusTerminals.Add(new HBusTerminal(id, name));
                }
            }

            // Both entries are added even when empty, so a passing run reports 0 and an empty
            // list.
            summary.Add($"Number of HBUS Terminals not using site defaults for Logon Lockout", hbusTerminals.Count);
            details.Add($"HBUS Terminals that are not using site defaults for Logon Lockout", hbusTerminals);

            return new TestResult(hbusTerminals.Count, severity, recommendations, summary, details);
        }
        /// <summary>
        /// Holds the id and name of a listed device through Item; private to this test.
        /// </summary>
        private class HBusTerminal : Item
        {
            public HBusTerminal(int id, string name) : base(id, name)
            {
            }
        }
    }
}
