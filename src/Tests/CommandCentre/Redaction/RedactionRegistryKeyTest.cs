/*
 * Checks whether the RedactionSettingsAsSeconds value exists in the Command Centre registry
 * settings and rates its presence Critical. The value itself is only reported; its existence alone
 * sets the severity. Runnability is gated by licence and release in the same way as the other
 * redaction tests.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Redaction
{
    /// <summary>
    /// A test to check if there are any registry keys in place that may be overriding the Redaction Settings in Command Centre
    /// </summary>
    [TestID("63028B4C-5515-46A3-B72C-B2EE00898067")]
    internal class RedactionRegistryKeyTest : Test
    {
        private string REDACTION_SETTINGS_AS_SECONDS = "RedactionSettingsAsSeconds";

        public RedactionRegistryKeyTest(ITestParams testParams)
            : base(testParams) { }

        protected override Category GetCategory() => Category.Configuration;

        public override TestRunnability GetRunnability()
        {
            if (!LicenseHelper.IsFeatureEnabled(CCFeature.PIIRedaction))
            {
                return TestRunnability.VersionNotSupported;
            }

            var runnable = base.GetRunnability();
            if (runnable == TestRunnability.Runnable && TestParams.Version.Release < 880)
            {
                return TestRunnability.VersionNotSupported;
            }
            return runnable;

        }
        public override string GetTestName() => "Redaction Registry Key Test";

        protected override string GetDescription() =>
            "Checks if a registry key is enabled solely for testing purposes.";

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity>
        {
            Severity.None,
            Severity.Critical
        };

        protected override async Task<TestResult> DoTestAsync()
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            int registryValue = 0;
            // The value is read once for the null check and again for the cast. The unboxing cast
            // expects a boxed int, so a value of any other type throws InvalidCastException.
            if (RegistryHelper.GetCommandCentreRegistryValue(REDACTION_SETTINGS_AS_SECONDS) != null)
            {
                registryValue = (int)RegistryHelper.GetCommandCentreRegistryValue(REDACTION_SETTINGS_AS_SECONDS);
                severity = Severity.Critical;
                recommendations.Add(
                    $"Consider removing the '{REDACTION_SETTINGS_AS_SECONDS}' registry key");
                summary.Add(REDACTION_SETTINGS_AS_SECONDS, registryValue);
            }
            else
            {
                // With no key the summary still gets an entry, keyed by this message with a null
                // value, so the summary is never empty.
                summary.Add("No registry key enabled.", null);
            }

            // Nothing is awaited except an already finished task; Task.FromResult only fits the
            // result to the async signature. The count is 1 when the key exists and 0 otherwise.
            return await Task.FromResult(new TestResult(severity == Severity.None ? 0 : 1, severity, recommendations, summary, details));
        }
    }
}
