/*
 * Gives SChannelTest the "KeyExchangeAlgorithms" group and a map in which all three algorithms
 * should be enabled, each paired with Low severity, then turns the GenerateResults outcome into a
 * TestResult. Unlike the cipher and hash maps, this one has no entries that should be disabled.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.SChannel
{
    [TestID("A7C1FE19-F346-48D2-9BF6-3544C40BFDE8")]
    class SChannelKeyExchangeAlgorithmTest : SChannelTest
    {
        public SChannelKeyExchangeAlgorithmTest(ITestParams testParams) : base(testParams) {}

        protected override string GetSchannelGroup()
        {
            return "KeyExchangeAlgorithms";
        }

        /// <summary>
        /// Each value pairs the wanted enabled state (Item1, true for every key here) with a Low
        /// severity (Item2).
        /// </summary>
        protected override IReadOnlyDictionary<string, System.Tuple<bool, Severity>> GetIdealGroupSettingMap()
        {
            return new Dictionary<string, System.Tuple<bool, Severity>>
            {
                // Enabled should be true
                { "Diffie-Hellman", new System.Tuple<bool, Severity>(true, Severity.Low) },
                { "PKCS", new System.Tuple<bool, Severity>(true, Severity.Low) },
                { "ECDH", new System.Tuple<bool, Severity>(true, Severity.Low) },
            };
        }

        protected override string GetDescription()
        {
            return
                "Checks the machine's S Channel Key Exchange Algorithm settings. If these settings cannot be found in the registry, it can be assumed all Key Exchange Algorithms are enabled by default." +
                " Each Algorithm's actual setting is compared to its ideal setting. For each setting, a Severity mismatch is assigned." +
                " The test is flagged with a Severity equal to the highest mismatch Severity among settings.";
        }

        /// <summary>
        /// As in the other checks, the returned result carries the flags GenerateResults found.
        /// </summary>
        protected override Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();

            // The per-name settings come from the base class and are passed straight to
            // GenerateResults; nothing in this class inspects them.
            IReadOnlyDictionary<string, bool> groupSettingsMap = GetGroupSettingsMap();
            var result = GenerateResults(groupSettingsMap);
            severity = result.Severity;

            // A Low result is still above None, so it adds the recommendation.
            if (severity > Severity.None)
            {
                recommendations.Add("Configure the Windows server to require strong key exchange algorithms.");
            }

            // Task.FromResult wraps the synchronous result to satisfy the async signature of
            // DoTestAsync.
            return Task.FromResult(new TestResult(result.FlaggedItemCount, severity, recommendations, result.Summary, result.Details));
        }
    }
}
