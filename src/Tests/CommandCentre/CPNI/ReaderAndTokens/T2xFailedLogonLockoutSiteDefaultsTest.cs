/*
 * Checks the site-wide failed-logon lockout defaults for HBUS terminals. The query reads the three
 * default values from SingleValues. GenerateResults compares them with FailedLogonAttempts and
 * SubsequentFailedLogonAttempts and yields a single pass or fail.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;


namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.ReaderAndTokens
{
    [TestID("62ED1685-B993-450F-9341-852C21FE609A ")]
    internal class T2xFailedLogonLockoutSiteDefaultsTest : ReadersAndTokensTestBase
    {
        /// <summary>
        /// Highest allowed number of failed logons before lockout; the description text also shows
        /// this value.
        /// </summary>
        private const int FailedLogonAttempts = 3;
        /// <summary>
        /// Highest allowed value for SubsequentFailedLogonAttempt.
        /// </summary>
        private const int SubsequentFailedLogonAttempts = 1;

        public T2xFailedLogonLockoutSiteDefaultsTest(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return $"Readers & Tokens: Check site defaults for Fail Logon Lockout";
        }

        protected override string GetDescription()
        {
            return $"Check that the site defaults for Fail Logon Lockout on HBUS terminals are set to lockout for 90 seconds after failed login\r\nServer Properties > HBUS Terminal Defaults 1 > Failed Logon Lockout\r\n•\tLockout for 90 seconds after failed logon attempts is enabled\r\n•\tNumber of failed logon attempts is set to {FailedLogonAttempts} or less\r\n•\tNumber of failed subsequent failed logon attempts is set to {SubsequentFailedLogonAttempts}";
        }

        protected override Task<TestResult> DoReaderAndTokensTestAsync()
        {

            return DatabaseHelper.ExecuteQueryAndProcess(
                $@"select FailedLogonAttempt, SubsequentFailedLogonAttempt, EnableLockout from SingleValues",
                GenerateResults,
                true);
        }
        private async Task<TestResult> GenerateResults(SqlDataReader dataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Only the first row is read; with no row the result has severity None, count 0 and an
            // empty summary.
            if (await dataReader.ReadAsync())
            {
                var failedLogonAttempt = (int)dataReader[0];
                var subsequentFailedLogonAttempt = (int)dataReader[1];
                var enableLockout = (bool)dataReader[2];

                // Any single breach fails the site: lockout off, or either count above its limit.
                // Values 4, 1, true fail on the attempt count, while 3, 1, true pass.
                if (!enableLockout || failedLogonAttempt > FailedLogonAttempts || subsequentFailedLogonAttempt > SubsequentFailedLogonAttempts)
                {
                    severity = Severity.High;
                    recommendations.Add($"Ensure that the site settings for HBUS terminal logon lockout are set to required values");
                }

                // True only when no recommendation was added, meaning the site passed.
                summary.Add($"Site has enabled Logon Lockout for HBUS Terminals", !recommendations.Any());
            }

            // The count is 1 for a failing site and 0 otherwise, since there is one set of
            // defaults.
            return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);
        }
    }
}
