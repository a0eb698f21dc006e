/*
 * Compares this machine's SChannel protocol settings in the registry with a fixed table of ideal
 * values and severities. Unlike the base class, which reads one level of subkeys,
 * GetGroupSettingsMap walks two levels, protocol and then Client or Server. It keys each setting
 * as "protocol - side", built by DashSep. DoTestAsync passes that map to the base GenerateResults,
 * which treats any missing setting as enabled, flags each mismatch and keeps the highest mismatch
 * severity. The result is then rebuilt with this class's own recommendation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Microsoft.Win32;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.SChannel
{
    /// <summary>
    /// Tests the SChannel Protocol settings of this machine.
    /// </summary>
    [TestID("9844559F-58D9-44CA-A1C3-0D918112F666")]
    internal class SChannelProtocolsTest : SChannelTest
    {
        /// <summary>
        /// Second-level registry key names. Joined to a protocol name by DashSep, they must equal
        /// the keys that GetGroupSettingsMap produces.
        /// </summary>
        private const string RegClientView = "Client";
        private const string RegServerView = "Server";

        /// <summary>
        /// SChannelProtocolsTest new instance..
        /// </summary>
        /// <param name="testParams">Test parameters.</param>
        public SChannelProtocolsTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <inheritdoc />
        protected override string GetDescription() =>
            "Checks the machine's S Channel Protocol settings. If these settings cannot be found in the registry, " +
            "it can be assumed all Protocols are enabled by default. Each Protocol's actual setting is compared to its ideal setting. " +
            "For each setting, a Severity mismatch is assigned. The test is flagged with a Severity equal to the highest mismatch Severity among settings.";

        protected override string GetSchannelGroup() => "Protocols";

        /// <summary>
        /// Each entry pairs the wanted enabled state with the severity used when the actual state
        /// differs. With no registry entries at all, every setting reads as enabled. Then only the
        /// two TLS 1.2 entries match, and the other twelve are flagged, including all eight
        /// Critical ones.
        /// </summary>
        protected override IReadOnlyDictionary<string, Tuple<bool, Severity>> GetIdealGroupSettingMap() =>
            new Dictionary<string, Tuple<bool, Severity>>
            {
                { DashSep("Multi-Protocol Unified Hello", RegClientView), new Tuple<bool, Severity>(false, Severity.Critical)},
                { DashSep("Multi-Protocol Unified Hello", RegServerView), new Tuple<bool, Severity>(false, Severity.Critical)},
                { DashSep("PCT 1.0", RegClientView), new Tuple<bool, Severity>(false, Severity.Critical)},
                { DashSep("PCT 1.0", RegServerView), new Tuple<bool, Severity>(false, Severity.Critical)},
                { DashSep("SSL 2.0", RegClientView), new Tuple<bool, Severity>(false, Severity.Critical)},
                { DashSep("SSL 2.0", RegServerView), new Tuple<bool, Severity>(false, Severity.Critical)},
                { DashSep("SSL 3.0", RegClientView), new Tuple<bool, Severity>(false, Severity.Critical)},
                { DashSep("SSL 3.0", RegServerView), new Tuple<bool, Severity>(false, Severity.Critical)},
                { DashSep("TLS 1.0", RegClientView), new Tuple<bool, Severity>(false, Severity.Low)},
                { DashSep("TLS 1.0", RegServerView), new Tuple<bool, Severity>(false, Severity.Low)},
                { DashSep("TLS 1.1", RegClientView), new Tuple<bool, Severity>(false, Severity.Low)},
                { DashSep("TLS 1.1", RegServerView), new Tuple<bool, Severity>(false, Severity.Low)},
                { DashSep("TLS 1.2", RegClientView), new Tuple<bool, Severity>(true, Severity.Critical)},
                { DashSep("TLS 1.2", RegServerView), new Tuple<bool, Severity>(true, Severity.Critical)}
            };

        /// <summary>
        /// Overrides the base one-level read because protocol settings sit one level deeper, under
        /// Client and Server subkeys.
        /// </summary>
        protected override IReadOnlyDictionary<string, bool> GetGroupSettingsMap()
        {
            var schannelSettingsMap = new Dictionary<string, bool>();
            var regSchannelGroupPath = RegSchannelPath + GetSchannelGroup();
            // OpenSubKey returns null for a missing key, and the using declaration disposes the
            // key when the method returns.
            using var regSchannelGroupKey = Registry.LocalMachine.OpenSubKey(regSchannelGroupPath);
            // A missing Protocols key leaves the map empty, so every protocol counts as enabled.
            if (regSchannelGroupKey == null)
            {
                return schannelSettingsMap;
            }

            // Iterate through protocol keys (SSL, TLS, PCT, MultiProtocol Unified Hello).
            foreach (var regProtocolKeyName in regSchannelGroupKey.GetSubKeyNames())
            {
                using var regProtocolKey = regSchannelGroupKey.OpenSubKey(regProtocolKeyName);

                // Take note of both the Client and Server sub-keys.
                foreach (var regClientOrServerKeyName in regProtocolKey.GetSubKeyNames())
                {
                    using var regClientOrServerKey = regProtocolKey.OpenSubKey(regClientOrServerKeyName);

                    // Get 'enabled' DWORD value and determine true/false.
                    var regEnabledValue = regClientOrServerKey.GetValue(RegEnabledKey);
                    // A missing Enabled value counts as enabled. Otherwise Convert.ToBoolean maps
                    // 0 to false and any other number to true.
                    var isEnabled = regEnabledValue == null || System.Convert.ToBoolean(regEnabledValue);
                    // Produces keys such as "TLS 1.2 - Server". The base lookup uses the
                    // dictionary's default case-sensitive comparer. Registry names must therefore
                    // match the ideal names exactly, or the setting is treated as absent and so as
                    // enabled.
                    var settingKey = DashSep(regProtocolKeyName, regClientOrServerKeyName);
                    schannelSettingsMap.Add(settingKey, isEnabled);
                }
            }

            return schannelSettingsMap;
        }

        /// <inheritdoc />
        protected override Task<TestResult> DoTestAsync()
        {
            // Safe defaults.
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();

            // Reads the registry first; the base GenerateResults then compares this map with
            // GetIdealGroupSettingMap.
            var actualSettingsMap = GetGroupSettingsMap();
            var result = GenerateResults(actualSettingsMap);
            severity = result.Severity;

            // Recommendations.
            if (severity > Severity.Info)
            {
                recommendations.Add("Configure the Windows server to require the latest version of TLS.");
            }

            // All the work runs synchronously, so the finished result is wrapped in a completed
            // task.
            return Task.FromResult(new TestResult(result.FlaggedItemCount, severity, recommendations, result.Summary, result.Details));
        }
        /// <summary>
        /// Joins the parts with " - " between neighbours and adds nothing at the end. For example,
        /// ("SSL 3.0", "Client") gives "SSL 3.0 - Client", a single part comes back unchanged, and
        /// no parts give an empty string.
        /// </summary>
        private string DashSep(params string[] vals)
        {
            var stringBuilder = new StringBuilder();
            for (int i = 0; i < vals.Length; i++)
            {
                stringBuilder.Append(vals[i]);
                if (i != vals.Length - 1) stringBuilder.Append(" - ");
            }
            return stringBuilder.ToString();
        }
    }
}
