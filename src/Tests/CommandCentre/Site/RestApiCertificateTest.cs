/*
 * Lists REST API clients that are not tied to a pinned client certificate. DoTestAsync first
 * counts SingleValues rows with the API on and RestAPIAuthMode 1. It uses RestAPIEnabled where
 * that column exists and RestAPIConfigured otherwise. Only a count of exactly 1 leads to the
 * client query. From release 850 the query lists clients with no thumbprint; earlier releases list
 * every live client. processRESTClients collects the names, and their number becomes both the
 * flagged count and the summary value.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    [TestID("5CB8527D-BC5E-49D2-A8AC-DAE36862C038")]
    internal class RestApiCertificateTest : Test
    {
        public RestApiCertificateTest(ITestParams testParams)
            : base(testParams)
        {
        }

        protected override Category GetCategory() => Category.Configuration;

        /// <summary>
        /// This overrides the default name with a fixed display name.
        /// </summary>
        public override string GetTestName()
        {
            return "REST API Certificate Test";
        }

        protected override string GetDescription()
        {
            return "Checks for REST API instances that are not using client certificates. If found, the test is flagged with High severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity> { Severity.None, Severity.High };

        public override TestRunnability GetRunnability()
        {
            var baseTestRunnability = base.GetRunnability();
            // Releases below 780 are unsupported only when the base verdict is Runnable.
            if (baseTestRunnability == TestRunnability.Runnable && TestParams.Version.Release < 780)
            {
                return TestRunnability.VersionNotSupported;
            }

            return baseTestRunnability;
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            int flaggedItemCount = 0;
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            List<string> restClients = new List<string>();

            var restEnabled = 0;
            // Checking for the column first keeps the query off a schema that lacks
            // RestAPIEnabled.
            if (await DatabaseHelper.IsValidColumn("SingleValues", "RestAPIEnabled"))
            {
                // COUNT(*) comes back as an int, which the cast unboxes. The same auth-mode
                // condition is applied in both branches.
                restEnabled = (int) await DatabaseHelper.ExecuteScalar($"SELECT COUNT(*) FROM SingleValues " +
                    $"Where RestAPIEnabled = 1 AND RestAPIAuthMode = 1");
            }
            else
            {
                restEnabled = (int) await DatabaseHelper.ExecuteScalar($"SELECT COUNT(*) FROM SingleValues " +
                $"Where RestAPIConfigured = 1 AND RestAPIAuthMode = 1");
            }

            // Any count other than 1, including 0 when the API is off or uses another auth mode,
            // skips the client query and reports a count of 0.
            if (restEnabled == 1)
            {
                if (TestParams.Version.Release >= 850)
                {
                    // Only clients that are not deleted, have TypeID 211 and HomeServerID 0, and
                    // have no thumbprint are listed.
                    restClients = await DatabaseHelper.ExecuteQueryAndProcess($"SELECT Name FROM FTitem, RestClient WHERE FTItem.ID = FTItemID " +
                                    $"AND ClientCertificateThumbprint IS NULL AND TypeID = 211 AND HomeServerID = 0 AND DeletionTime IS NULL", processRESTClients);
                }
                else
				// In 8.40, "Named Certificate" Auth Mode is called "Client Certificate", but in 8.50 the capability was added to be able to select multiple named client certificates, 
				// and so "Named Certificate" was renamed to better represent what it actually does. So providing a different check if on a version pre-8.50.
				{
                    // The thumbprint condition is dropped here, so every live client under this
                    // auth mode is reported.
                    restClients = await DatabaseHelper.ExecuteQueryAndProcess($"SELECT Name FROM FTitem, RestClient WHERE FTItem.ID = FTItemID " +
                                    $"AND TypeID = 211 AND HomeServerID = 0 AND DeletionTime IS NULL", processRESTClients);
                }

                if (restClients.Count > 0)
                {
                    severity = Severity.High;
                    recommendations.Add("Particularly for higher security sites, ensure client certificates are in use for the REST API interface.");
                    details.Add("REST clients not requiring pinned client certificates", restClients);
                    // One flagged item per client name; for example, three clients without
                    // certificates give a count of 3 and High severity.
                    flaggedItemCount = restClients.Count;
                }
            }

            // Reported in every case, as 0 when the client query did not run.
            summary.Add("Number of REST clients not requiring pinned client certificates", restClients.Count);

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Each row adds its Name in reader order, and an empty result gives an empty list rather
        /// than null.
        /// </summary>
        private async Task<List<string>> processRESTClients(System.Data.SqlClient.SqlDataReader dataReader)
        {
            List<string> clientsWithNoThumbprint = new List<string>();

            if (dataReader.HasRows)
            {
                while (await dataReader.ReadAsync())
                {
                    var restClientName = (string)dataReader[0];
                    clientsWithNoThumbprint.Add(restClientName);
                }
            }
            return clientsWithNoThumbprint;
        }
    }
}
