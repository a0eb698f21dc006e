/*
 * Flags a site whose server settings still allow command line macros, and only for class 2/3
 * profiles. The single DisableCommandLineMacros value is read and turned into one High
 * recommendation when it is off. The test count is 1 when the setting is off and 0 when it is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS
{
    [TestID("4C7C374D-84B0-4C98-9145-7D99E64C25FF")]
    class CommandLineMacrosDisabledTest : CapssTestBase
    {
        public CommandLineMacrosDisabledTest(ITestParams testParams) : base(testParams)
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
            return GetPrefixedTestName("Command Line Macros disabled");
        }

        protected override string GetDescription()
        {
            return
                $"Check that command line Macros are disabled and cannot be run. The following server settings should be enabled:\r\n" +
                $"•	Disable command line Macros";
        }
        
        protected override Category GetCategory()
        {
            return Category.ServerSettings;
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // Convert.ToBoolean turns the bit into a bool; the query reads whatever value
            // SingleValues holds for this setting.
            var commandLineMacrosDisabled = Convert.ToBoolean(await DatabaseHelper
                .ExecuteScalar(
                    "SELECT DisableCommandLineMacros FROM SingleValues",
                    true));
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            if (!commandLineMacrosDisabled)
            {
                recommendations.Add("Disable command line Macros");
            }

            // The summary value is true exactly when no recommendation was added, meaning macros
            // are disabled.
            summary.Add("Site has disabled command line Macros", !recommendations.Any());
            var severity = recommendations.Any() ? Severity.High : Severity.None;

            // A single setting gives a count of 1 or 0, and High severity only when it fails.
            return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);
        }
    }
}
