using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.SChannel
{
    /// <summary>
    /// Tests the SChannel Setting(s) of this machine.
    /// </summary>
    internal abstract class SChannelTest : Test
    {
        protected SChannelTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory() => Category.ExtendedUnknown;

        /// <summary>
        /// The trailing backslash is needed because the group name is appended directly.
        /// </summary>
        protected string RegSchannelPath => @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\";

        /// <summary>
        /// Name of the DWORD value read under each sub-key, not of a sub-key.
        /// </summary>
        protected string RegEnabledKey => "Enabled";

        protected abstract string GetSchannelGroup();

        protected abstract IReadOnlyDictionary<string, Tuple<bool, Severity>> GetIdealGroupSettingMap();

        /// <summary>
        /// Severities from every ideal setting plus None. Duplicates are kept, so for protocols the
        /// list repeats Critical and Low.
        /// </summary>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            var possibleSeverities = GetIdealGroupSettingMap().Select(setting => setting.Value.Item2).ToList();
            possibleSeverities.Add(Severity.None);

            return possibleSeverities;
        }

        /// <summary>
        /// Default reader for groups whose sub-keys hold the Enabled value directly. Each map key
        /// is the sub-key name as stored in the registry.
        /// </summary>
        protected virtual IReadOnlyDictionary<string, bool> GetGroupSettingsMap()
        {
            var schannelGroupSettingsMap = new Dictionary<string, bool>();

            var regSchannelGroupPath = RegSchannelPath + GetSchannelGroup();
            using var regSchannelGroupKey = Registry.LocalMachine.OpenSubKey(regSchannelGroupPath);
            // A missing group key leaves the map empty, so every setting counts as enabled.
            if (regSchannelGroupKey == null)
            {
                return schannelGroupSettingsMap;
            }

            // Iterate through cipher subkeys.
            foreach (var regGroupSubKeyName in regSchannelGroupKey.GetSubKeyNames())
            {
                using var regGroupSubKey = regSchannelGroupKey.OpenSubKey(regGroupSubKeyName);

                // Get 'enabled' DWORD value and determine true/false.
                var regEnabledValue = regGroupSubKey.GetValue(RegEnabledKey);
                // A missing Enabled value counts as enabled, as in the protocol reader.
                var isEnabled = regEnabledValue == null || System.Convert.ToBoolean(regEnabledValue);
                schannelGroupSettingsMap.Add(regGroupSubKeyName, isEnabled);
            }

            return schannelGroupSettingsMap;
        }

        /// <summary>
        /// Walks the ideal map, not the actual one. Registry entries with no ideal entry are
        /// ignored, and ideal entries with no registry entry count as enabled. The result severity
        /// is the highest among mismatches, relying on the ordering of the Severity values.
        /// Example: SSL 3.0 Server enabled (Critical) and TLS 1.0 Client enabled (Low) gives 2
        /// flagged items with Critical severity.
        /// </summary>
        protected virtual TestResult GenerateResults(IReadOnlyDictionary<string, bool> actualSettingsMap)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Ideal setting map.
            var idealGroupSettingMap = GetIdealGroupSettingMap();

            // Isolate the highest severity.
            var assignedSeverity = Severity.None;

            // Count flagged items.
            var flaggedItemIDCounter = 0;
            // TryGetValue on the map's own keys always succeeds, so the tuple is never null here.
            foreach (var schannelSettingGroupNameKey in idealGroupSettingMap.Keys)
            {
                // Ideal.
                idealGroupSettingMap.TryGetValue(schannelSettingGroupNameKey, out var idealSettingModel);
                
                // Ideal enabled setting
                var shouldBeEnabled = idealSettingModel.Item1;

                // Actual.
                if (!actualSettingsMap.TryGetValue(schannelSettingGroupNameKey, out var isActuallyEnabled))
                {
                    // Never found this key in RegKeys means all items in the group are enabled.
                    isActuallyEnabled = true;
                }

                // If actual is NOT ideal
                if (shouldBeEnabled != isActuallyEnabled)
                {
                    // Max severity value will be applied at the end.
                    assignedSeverity = assignedSeverity > idealSettingModel.Item2 ? assignedSeverity : idealSettingModel.Item2;

                    // Flag the item.
                    flaggedItemIDCounter++;

                    // Add details.
                    details.Add(schannelSettingGroupNameKey, new SettingOutput(isActuallyEnabled, shouldBeEnabled, idealSettingModel.Item2));
                }
            }

            // Summary.
            summary.Add("Number of non-ideal settings", flaggedItemIDCounter);

            // Stays None when nothing mismatches, even if the group has no registry entries at
            // all.
            severity = assignedSeverity;

            return new TestResult(
                flaggedItemIDCounter,
                severity,
                recommendations,
                summary,
                details);
        }

        /// <summary>
        /// Serialized into the details under the JSON names given on each property.
        /// </summary>
        private class SettingOutput
        {
            /// <summary>
            /// Enabled / Disabled actual setting.
            /// </summary>
            [JsonProperty(PropertyName = "Is Actually Enabled")]
            public bool IsEnabled { get; }

            /// <summary>
            /// Enabled / Disabled expected setting.
            /// </summary>
            [JsonProperty(PropertyName = "Should Be Enabled")]
            public bool ShouldBeEnabled { get; }

            /// <summary>
            /// Flagged severity.
            /// </summary>
            [JsonProperty(PropertyName = "Resultant Severity")]
            public Severity ResultantSeverity { get; }

            /// <summary>
            /// Summary of checked test setting.
            /// </summary>
            /// <param name="isEnabled">Enabled / Disabled actual setting.</param>
            /// <param name="shouldBeEnabled">Enabled / Disabled expected setting.</param>
            /// <param name="resultantSeverity">Flagged severity.</param>
            public SettingOutput(bool isEnabled, bool shouldBeEnabled, Severity resultantSeverity)
            {
                IsEnabled = isEnabled;
                ShouldBeEnabled = shouldBeEnabled;
                ResultantSeverity = resultantSeverity;
            }
        }
    }
}
