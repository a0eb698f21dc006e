/*
 * Rates the result Medium when the registry value named by MORPHO_DEBUG_REGISTRY_KEY exists, and
 * reports its integer value. GetRunnability stops the test on releases below 900. DoTestAsync
 * reads only the registry, not the database.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Results;
using System.Collections.Generic;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Threading.Tasks;
using System.Data.SqlClient;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    [TestID("93AC4FA5-5B03-4E10-9CBC-8FB8CD6ECFA6")]
    class MorphoReaderDebugUIRegistryTest : Test
    {
        private string MORPHO_DEBUG_REGISTRY_KEY = "EnableMorphoReaderDebugUI";

        public MorphoReaderDebugUIRegistryTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks if a registry key is enabled solely for testing purposes. If found, the test is flagged with Medium Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.Medium };
        }

        /// <summary>
        /// Adds a version floor on top of the base checks. The floor is applied only when the base
        /// result is Runnable, so any other base verdict passes through unchanged.
        /// </summary>
        public override TestRunnability GetRunnability()
        {
            // A Runnable base verdict on release 850 becomes VersionNotSupported, while on release
            // 900 it stays Runnable.
            TestRunnability testRunnability = base.GetRunnability();
            if (testRunnability == TestRunnability.Runnable)
            {
                if (TestParams.Version.Release < 900)
                {
                    return TestRunnability.VersionNotSupported;
                }
            }

            return testRunnability;
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            var summary = new Dictionary<string, object>();
            var details = new Dictionary<string, object>();

            // Presence alone sets Medium, so any stored value is flagged, including 0. The cast
            // below requires the stored value to unbox as an int.
            if (RegistryHelper.GetCommandCentreRegistryValue(MORPHO_DEBUG_REGISTRY_KEY) != null)
            {
                var MorphoReaderDebugJSReg = (int)RegistryHelper.GetCommandCentreRegistryValue(MORPHO_DEBUG_REGISTRY_KEY);
                severity = Severity.Medium;
                recommendations.Add("Consider removing the '" + MORPHO_DEBUG_REGISTRY_KEY + "' registry key");
                summary.Add(MORPHO_DEBUG_REGISTRY_KEY, MorphoReaderDebugJSReg);
            } else
            {
                // A null value under a descriptive key marks the not-found case in the summary.
                summary.Add("No registry key enabled.", null);
            }

            // The flagged count is 1 when the value exists and 0 otherwise. Task.FromResult wraps
            // the synchronous result to fit the async override.
            return await Task.FromResult(new TestResult(severity == Severity.None ? 0 : 1, severity, recommendations, summary, details));
        }
    }
}
