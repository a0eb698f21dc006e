/*
 * Flags a server where the REST API or the API Gateway is switched on but has no client configured
 * to use it. DoTestAsync first picks which flags to read based on the schema. If SingleValues has
 * a RestAPIEnabled column, it reads that and, when present, CloudConfig.CloudProxyEnabled;
 * otherwise it falls back to RestAPIConfigured and leaves the gateway check off. It then counts
 * live RestClient items, and gateway-capable ones, only for the features it found on. Each unmet
 * condition adds one flagged item, a recommendation and matching summary and detail entries, and
 * raises severity to Medium.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    /// <summary>
    /// Checks if REST API is enabled and, if so, how many REST Clients.
    /// </summary>
    [TestID("37128213-9162-47AE-A15F-24072C29D653")]
    internal class RestApiEnabledWithNoClientTest : Test
    {

        public RestApiEnabledWithNoClientTest(ITestParams testParams) : base(testParams)
        {
        }
        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        public override string GetTestName()
        {
            return "Rest API Enabled With No Client Test";
        }

        protected override string GetDescription()
        {
            return "Checks whether REST API has been enabled on the server and how many REST clients exist. If there are no " +
                   "REST Clients the test is flagged with Medium Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Medium };
        }

        /// <summary>
        /// Servers whose release is below 780 are reported as VersionNotSupported, but only when
        /// the base check would otherwise allow the run. Any other base verdict is passed through
        /// unchanged.
        /// </summary>
        public override TestRunnability GetRunnability()
        {
            var baseRunnability = base.GetRunnability();
            if (baseRunnability == TestRunnability.Runnable && TestParams.Version.Release < 780)
            {
                return TestRunnability.VersionNotSupported;
            }
            return baseRunnability;
        }

        protected override async Task<TestResult> DoTestAsync()
        {

            var itemFlaggedCount = 0;
            var testSeverity = Severity.None;
            ICollection<string> testRecommendations = new List<string>();
            IDictionary<string, object> testSummary = new Dictionary<string, object>();
            IDictionary<string, object> testDetails = new Dictionary<string, object>();

            int restClients = 0;
            int cloudProxyClients = 0;
            // These hold row counts from COUNT(*), not booleans; the later checks treat a count of
            // exactly 1 as enabled.
            var restApiEnabled = 0;
            var cloudProxyEnabled = 0;

            //Check if RestAPIEnabled column exists and if so what its value is
            if (await DatabaseHelper.IsValidColumn("SingleValues", "RestAPIEnabled"))
            {
                restApiEnabled = (int)(await DatabaseHelper.ExecuteScalar("SELECT COUNT(*) FROM SingleValues WHERE RestAPIEnabled = 1", true));
                if (await DatabaseHelper.IsValidColumn("CloudConfig", "CloudProxyEnabled"))
                {
                    cloudProxyEnabled = (int)(await DatabaseHelper.ExecuteScalar("SELECT COUNT(*) FROM CloudConfig WHERE CloudProxyEnabled = 1", true));
                }
            }
            //Else check value of RestAPIConfigured
            else
            {
                // On schemas without RestAPIEnabled, cloudProxyEnabled stays 0, so the gateway
                // section below never flags.
                restApiEnabled = (int)(await DatabaseHelper.ExecuteScalar("SELECT COUNT(*) FROM SingleValues WHERE RestAPIConfigured = 1", true));
            }
            
            if (restApiEnabled == 1)
            {
                // Counts RestClient rows whose FTItem is not deleted. The query runs only when the
                // API counts as enabled, so restClients stays 0 otherwise.
                restClients = (int)(await DatabaseHelper.ExecuteScalar("SELECT Count(*) FROM FTItem, RestClient WHERE FTItem.ID = FTItemID AND DeletionTime IS NULL", true));
            }

            // Example: restApiEnabled 1 and restClients 0 gives one flagged item and Medium;
            // restApiEnabled 1 and restClients 2 adds nothing.
            if (restApiEnabled == 1 && restClients <= 0)
            {
                testSeverity = Severity.Medium;
                itemFlaggedCount++;
                testRecommendations.Add("If the REST API is enabled, ensure there are REST clients associated with it; otherwise, disable the REST API.");
                testSummary.Add("REST Enabled and no Clients configured", true);
                testDetails.Add("REST Enabled and no Clients configured", true);
            }

            if (cloudProxyEnabled == 1)
            {
                // Only clients with AllowGatewayConnection = 1 count here, so REST clients that
                // cannot use the gateway still leave it flagged.
                cloudProxyClients = (int)(await DatabaseHelper.ExecuteScalar("SELECT Count(*) FROM FTItem, RestClient WHERE FTItem.ID = FTItemID AND DeletionTime IS NULL AND AllowGatewayConnection = 1", true));
            }

            if (cloudProxyEnabled == 1 && cloudProxyClients <= 0)
            {
                // Both checks can fire in one run. That gives itemFlaggedCount 2 with severity
                // still Medium, and the two summary keys differ, so the dictionary adds do not
                // clash.
                testSeverity = Severity.Medium;
                itemFlaggedCount++;
                testRecommendations.Add("If the Zalmelin API Gateway is enabled, ensure there are Zalmelin API Gateway clients associated with it; otherwise, disable the Zalmelin API Gateway.");
                testSummary.Add("Zalmelin API Gateway Enabled and no Clients configured", true);
                testDetails.Add("Zalmelin API Gateway Enabled and no Clients configured", true);
            }

            return new TestResult(itemFlaggedCount, testSeverity, testRecommendations, testSummary, testDetails);
        }
    }
}
