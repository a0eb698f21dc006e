/*
 * Gives SChannelTest the "Hashes" group and the wanted state of five hash names, then builds the
 * TestResult from what GenerateResults returns. MD5 and SHA should be disabled and are paired with
 * Critical and High. The three longer SHA names should be enabled and are each paired with Medium.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.SChannel
{
    [TestID("6A2E96A2-B7C3-4592-BAB9-CE0B7E03B71D")]
    class SChannelHashesTest : SChannelTest
    {
        public SChannelHashesTest(ITestParams testParams) : base(testParams) {}

        protected override string GetSchannelGroup()
        {
            return "Hashes";
        }

        /// <summary>
        /// Built fresh on every call; Item1 is the wanted enabled state and Item2 the severity
        /// paired with that key.
        /// </summary>
        protected override IReadOnlyDictionary<string, System.Tuple<bool, Severity>> GetIdealGroupSettingMap()
        {
            return new Dictionary<string, System.Tuple<bool, Severity>>
            {
                // Enabled should be false
                { "MD5", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "SHA", new System.Tuple<bool, Severity>(false, Severity.High) },

                // Enabled should be true
                { "SHA256", new System.Tuple<bool, Severity>(true, Severity.Medium) },
                { "SHA384", new System.Tuple<bool, Severity>(true, Severity.Medium) },
                { "SHA512", new System.Tuple<bool, Severity>(true, Severity.Medium) },
            };
        }

        protected override string GetDescription()
        {
            return
                "Checks the machine's S Channel Hash settings. If these settings cannot be found in the registry, it can be assumed all Hashes are enabled by default." +
                " Each Hash's actual setting is compared to its ideal setting. For each setting, a Severity mismatch is assigned." +
                " The test is flagged with a Severity equal to the highest mismatch Severity among settings.";
        }

        /// <summary>
        /// The recommendation is added when GenerateResults finds any mismatch.
        /// </summary>
        protected override Task<TestResult> DoTestAsync()
        {
            // Starts at None and is replaced by the GenerateResults severity; it only drives the
            // recommendation check and the returned result.
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();

            IReadOnlyDictionary<string, bool> groupSettingsMap = GetGroupSettingsMap();
            var result = GenerateResults(groupSettingsMap);
            severity = result.Severity;

            // Any severity above None adds exactly one recommendation, however many hashes
            // mismatched.
            if (severity > Severity.None)
            {
                recommendations.Add("Configure the Windows server to use modern hashing algorithms.");
            }

            // FlaggedItemCount, Summary and Details pass through unchanged from GenerateResults;
            // only the recommendations list is built here.
            return Task.FromResult(new TestResult(result.FlaggedItemCount, severity, recommendations, result.Summary, result.Details));
        }
    }
}
