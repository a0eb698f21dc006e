/*
 * Reads the three credential-lockout settings from the SingleValues row and reports a
 * high-severity finding when any of them falls short: lockout turned off, more than three
 * incorrect PIN attempts allowed, or a disable period under fifteen minutes. DoTestAsync hands the
 * query to DatabaseHelper.ExecuteQueryAndProcess, which passes the reader to GenerateResults.
 * GenerateResults records each failing setting in details, and any detail produces a single
 * recommendation.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;

using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.AACS
{
    /// <summary>
    /// Check that Credentials are configured to be locked when presented with incorrect PIN
    /// </summary>
    [TestID("8122B65F-8754-4BC6-899C-66347D25E1F9")]
    class AacsCredentialsDisabledTest : AacsTestBase
    {
        public AacsCredentialsDisabledTest(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return GetPrefixedTestName("Repeated Incorrect PIN causes lockout");
        }

        protected override string GetDescription()
        {
            return @"'Disable credential if PIN is entered incorrectly' is selected and configured.
        Server Properties > User Codes and PINs > Disable credential if PIN is entered incorrectly
        •	The number of incorrect PIN entries is set to 3 
        •	Access is disabled for at least 15 minutes";
        }

        protected override Category GetCategory() => Category.ServerSettings;

        protected override Task<TestResult> DoTestAsync()
        {
            string query = "SELECT IncorrectPinLockout, IncorrectPinAttempts, DisableCredentialDuration FROM SingleValues";
            return DatabaseHelper.ExecuteQueryAndProcess(query, GenerateResults);
        }

        private async Task<TestResult> GenerateResults(System.Data.SqlClient.SqlDataReader dataReader)
        {
            var recommendations = new List<string>();
            var summary = new Dictionary<string, object>();
            var details = new Dictionary<string, object>();

            // Both limits are inclusive: exactly 3 attempts and exactly 15 minutes pass, while 4
            // attempts or a 10-minute disable period each add a detail entry.
            const int desiredNumberOfIncorrectPINs = 3;
            const int desiredDisableDuration = 15;

            // Only the first row is read. If the query returns no rows, summary and details stay
            // empty and the result is a count of 0 with Severity.None.
            if (await dataReader.ReadAsync())
            {
                // The direct casts need non-null bit and int values in the selected column order;
                // a DBNull value makes the cast throw.
                var isCredentialsDisabled = (bool)dataReader[0];
                var numberOfIncorrectPINentries = (int)dataReader[1];
                var disableAccessDuration = (int)dataReader[2];
                
                if (!isCredentialsDisabled)
                {
                    details.Add("Disable credential if PIN is entered incorrectly", "Disabled");
                }
                if (numberOfIncorrectPINentries > desiredNumberOfIncorrectPINs)
                {
                    details.Add("Number of incorrect PIN entries", numberOfIncorrectPINentries);
                }
                if (disableAccessDuration < desiredDisableDuration)
                {
                    details.Add("Access disabled for (mins)", disableAccessDuration);
                }

                // Details act as the list of failures. Any number of failing settings, from one to
                // three, yields the same single recommendation.
                if (details.Any())
                {
                    recommendations.Add("Configure credential lockout to required settings");
                }
                    
                // True only when no recommendation was added.
                summary.Add("Credential Lockout due to incorrect PIN is configured correctly", !recommendations.Any());
            }

            var severity = recommendations.Any() ? Severity.High : Severity.None;
            // The count is 1 or 0, not the number of failing settings. For example, lockout off
            // with 5 attempts still gives a count of 1.
            return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);
        }
    }
}
