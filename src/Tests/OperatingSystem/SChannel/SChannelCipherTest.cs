/*
 * Supplies the shared SChannelTest logic with the "Ciphers" group name and the expected state of
 * each cipher, then turns that logic's outcome into a TestResult. DoTestAsync gets a name-to-bool
 * map from GetGroupSettingsMap and hands it to GenerateResults. It then copies that result's
 * flagged count, severity, summary and details into the returned result, adding one recommendation
 * when the severity is above None. Nothing here awaits, so the result is wrapped with
 * Task.FromResult.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.SChannel
{
    [TestID("54629E6C-20E6-47BD-A2D9-A7DCDC59E9EB")]
    class SChannelCipherTest : SChannelTest
    {
        public SChannelCipherTest(ITestParams testParams) : base(testParams) {}

        /// <summary>
        /// The group name the base class works with; the Hashes and KeyExchangeAlgorithms tests
        /// differ from this one mainly in this string and the map below.
        /// </summary>
        protected override string GetSchannelGroup()
        {
            return "Ciphers";
        }

        /// <summary>
        /// Each key is a cipher name; Item1 is the wanted enabled state and Item2 the severity
        /// paired with it. A new dictionary is built on each call, and a repeated key would make
        /// the initializer throw ArgumentException.
        /// </summary>
        protected override IReadOnlyDictionary<string, System.Tuple<bool, Severity>> GetIdealGroupSettingMap()
        {
            return new Dictionary<string, System.Tuple<bool, Severity>>
            {
                // Enabled should be false
                { "NULL", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "DES 56/56", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "RC2 40/128", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "RC2 56/128", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "RC2 128/128", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "RC4 40/128", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "RC4 56/128", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "RC4 64/128", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "RC4 128/128", new System.Tuple<bool, Severity>(false, Severity.Critical) },
                { "Triple DES 168", new System.Tuple<bool, Severity>(false, Severity.Medium) },

                // Enabled should be true
                { "AES 128/128", new System.Tuple<bool, Severity>(true, Severity.Critical) },
                { "AES 256/256", new System.Tuple<bool, Severity>(true, Severity.Critical) },
            };
        }

        protected override string GetDescription()
        {
            return
                "Checks the machine's S Channel Cipher settings. If these settings cannot be found in the registry, it can be assumed all Ciphers are enabled by default." +
                " Each Cipher's actual setting is compared to its ideal setting. For each setting, a Severity mismatch is assigned." +
                " The test is flagged with a Severity equal to the highest mismatch Severity among settings.";
        }

        /// <summary>
        /// The result, and whether the recommendation is added, come from GenerateResults.
        /// </summary>
        protected override Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();

            IReadOnlyDictionary<string, bool> groupSettingsMap = GetGroupSettingsMap();
            var result = GenerateResults(groupSettingsMap);
            severity = result.Severity;

            // The comparison follows the Severity enum's order, so any result from Low upward
            // counts, and the recommendation is added only once however many ciphers mismatched.
            if (severity > Severity.None)
            {
                recommendations.Add("Configure the Windows server to require strong ciphers.");
            }

            return Task.FromResult(new TestResult(result.FlaggedItemCount, severity, recommendations, result.Summary, result.Details));
        }
    }
}
