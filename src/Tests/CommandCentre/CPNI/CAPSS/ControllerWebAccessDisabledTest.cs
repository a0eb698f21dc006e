/*
 * Checks that both the Controller web overrides and web services settings are disabled, and only
 * for class 2/3 profiles. DoTestAsync passes the one-row SingleValues query to GenerateResults,
 * which reads both flags. Either flag being off gives a single High recommendation and a count of
 * 1.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS
{
    [TestID("1E6B9179-6DD6-4A1A-8795-795080B6771F")]
    class ControllerWebAccessDisabledTest : CapssTestBase
    {
        public ControllerWebAccessDisabledTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <summary>
        /// Narrows RunningProfiles to the class 2/3 profiles as a side effect, and the test runs
        /// only if any remain.
        /// </summary>
        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
        {
            RunningProfiles = runningProfiles
                .Where(p => p.HasCapssOrAacsClass2_3());
            return RunningProfiles.Any();
        }

        public override string GetTestProfiles => $"{base.GetTestProfiles} : {Profile.AacsClass2And3.Description()}";

        public override string GetTestName()
        {
            return GetPrefixedTestName("Controller web access disabled");
        }

        protected override string GetDescription()
        {
            return
                $"Check that Controller web servers and overrides are disabled. The following server settings should be enabled:\r\n" +
                $"•	Disable Controller web overrides\r\n"+
                $"•   Disable Controller web services";
        }

        protected override Task<TestResult> DoTestAsync()
        {
            // The columns are selected in the order GenerateResults reads them: overrides, then
            // services.
            return DatabaseHelper.ExecuteQueryAndProcess(
                @"SELECT DisableBertWebOverrides, DisableBertWebServices FROM SingleValues",
                GenerateResults,
                true);
        }

        protected override Category GetCategory()
        {
            return Category.ServerSettings;
        }

        private async Task<TestResult> GenerateResults(SqlDataReader dataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();


            // If the query returns no row, the summary stays empty and the result is a count of 0
            // with no severity.
            if (await dataReader.ReadAsync())
            {
                var bertWebOverridesDisabled = (bool) dataReader[0];
                var bertWebServicesDisabled  = (bool) dataReader[1];
                // Both settings have to be disabled to pass; either one left on gives the same
                // single recommendation.
                if (!bertWebServicesDisabled || !bertWebOverridesDisabled)
                {
                    severity = Severity.High;
                    recommendations.Add("Disable Controller web access");
                }

                summary.Add("Site has disabled Controller web access", !recommendations.Any());
            }

            // The count is 1 when the check failed and 0 otherwise.
            return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);
        }
    }
}
