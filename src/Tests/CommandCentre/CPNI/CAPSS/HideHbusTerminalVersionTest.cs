/*
 * Checks, for class 2/3 profiles, that the server hides the software version from T2x readers. The
 * HideHbusTerminalVersions value is read from SingleValues, and a High recommendation is added
 * when it is off. The result counts 1 failure or none.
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
    [TestID("219E7D1A-28D3-4C5E-A9EE-F1DDFBB5BEEA")]
    class HideHbusTerminalVersionTest : CapssTestBase
    {
        public HideHbusTerminalVersionTest(ITestParams testParams) : base(testParams)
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

        public override string GetTestProfiles =>
            $"{base.GetTestProfiles} : {Profile.AacsClass2And3.Description()}";

        public override string GetTestName()
        {
            return GetPrefixedTestName("Version number hidden from T2x readers");
        }

        protected override string GetDescription()
        {
            return
                "Check that the ability to view the version number of the software on the T2x readers has been disabled.\r\n" +
                "Server Properties > Standards\r\n" +
                "•	Hide version numbers from T2x readers";
        }
        protected override Category GetCategory()
        {
            return Category.ServerSettings;
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // Convert.ToBoolean turns the bit into a bool; a true value means versions are hidden.
            var hideHbusTerminalVersions = Convert.ToBoolean(await DatabaseHelper.ExecuteScalar(
                "SELECT HideHbusTerminalVersions FROM SingleValues", true));

            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();


            if (!hideHbusTerminalVersions)
            {
                recommendations.Add("Enable setting to hide version numbers on T2x readers");
            }
            

            // The summary value is true only when no recommendation was added.
            summary.Add("Site is hiding version numbers on HBUS Terminals", !recommendations.Any());
            var severity = recommendations.Any() ? Severity.High : Severity.None;

            // One setting means a count of 1 with High severity when it is off, and 0 with None
            // when it is on.
            return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);
        }
    }
}
