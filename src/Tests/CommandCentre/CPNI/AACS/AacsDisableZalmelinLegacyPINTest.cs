/*
 * Reads the EnableLegacyPin flag from SingleValues and reports a high-severity finding when it is
 * set. Unlike the AacsTestBase default, this test also runs under the Standard profile. It widens
 * both the profile check and the profile text for this purpose.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;

using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.AACS
{
    /// <summary>
    /// 'Enable Zalmelin Legacy PIN mode' check in Server Properties to ensure Zalmelin Legacy PINs are not used
    /// </summary>
    [TestID("6CBC0659-FDBE-4C84-BD30-0522D13DC2CA")]
    class AacsDisableZalmelinLegacyPINTest : AacsTestBase
    {
        public AacsDisableZalmelinLegacyPINTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <summary>
        /// The base check is evaluated first on every call, so its assignment to RunningProfiles
        /// still happens even when only Standard matches.
        /// </summary>
        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles) =>
            base.ContainsProfile(runningProfiles) || runningProfiles.Contains(Profile.Standard);

        /// <summary>
        /// Appends the Standard profile to the base AACS profile text, separated by " : ".
        /// </summary>
        public override string GetTestProfiles => $"{base.GetTestProfiles} : {Profile.Standard}";

        public override string GetTestName()
        {
            return GetPrefixedTestName("Zalmelin Legacy PINs should not be used");
        }

        protected override string GetDescription()
        {
            return @"'Enable Zalmelin Legacy PIN mode' should be deselected.
        Server Properties > Card Security > Enable Zalmelin Legacy PIN mode";
        }

        protected override Category GetCategory() => Category.ServerSettings;

        protected override async Task<TestResult> DoTestAsync()
        {
            string query = "SELECT EnableLegacyPin FROM SingleValues";

            // The value returned is cast straight to bool, so the query must yield a non-null
            // boolean.
            var legacyPinEnabled = (bool)await DatabaseHelper.ExecuteScalar(query);
            var recommendations = new List<string>();
            var summary = new Dictionary<string, object>();
            var details = new Dictionary<string, object>();

            Severity severity = Severity.None;

            if (legacyPinEnabled)
            {
                severity = Severity.High;
                recommendations.Add("'Enable Zalmelin Legacy PIN mode' should be deselected");
            }

            // True when the mode is off. Details stay empty in both outcomes.
            summary.Add("Zalmelin Legacy PINs is disabled", !recommendations.Any());

            // The count is 1 when legacy PIN mode is on and 0 otherwise.
            return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);
        }
    }
}
