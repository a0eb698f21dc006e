/*
 * Reads the Windows RestrictSendingNTLMTraffic value under the MSV1_0 key and maps it onto a
 * three-value enum. Only Deny all passes. Allow all, Audit all, any other number, a missing value
 * or an unreadable one all fail with High severity and one action item. The public data holds
 * whether the setting is Deny all. On failure, the private data records the configured value, or
 * "Not configured" when it is absent.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem
{
    /// <summary>
    /// Returns a Fail Result if the Windows "Network security: Restrict NTLM: Outgoing NTLM traffic to remote servers" registry value is Allow All
    /// </summary>
    [TestID("84B8F69E-3AAF-4946-A3E8-3C6F386AE3AF")]
    internal class RestrictNtlmOutgoingTest : Test
    {
        /// <summary>
        /// Logs, at debug level, any exception from the registry read or the enum cast.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The member values mirror the registry DWORD values, so a raw value can be cast straight
        /// to this type.
        /// </summary>
        private enum RegValueRestrictNtlmOutgoing
        {
            AllowAll = 0x0,
            AuditAll = 0x1,
            DenyAll = 0x2
        };

        public RestrictNtlmOutgoingTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <summary>
        /// ServerSettings is not among the categories that TestSetCreator.GenerateTests excludes,
        /// unlike the other tests shown.
        /// </summary>
        protected override Category GetCategory()
        {
            return Category.ServerSettings;
        }

        public override string GetTestName()
        {
            return "Restrict NTLM Outgoing Test";
        }

        protected override string GetDescription()
        {
            return "Checks the Windows setting \"Network security: Restrict NTLM: Outgoing NTLM traffic to remote servers\". If this is set to \"Allow all\" or \"Audit all\", the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.High };
        }

        protected override Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            ICollection<string> actionItems = new List<string>();

            IDictionary<string, object> publicData = new Dictionary<string, object>();
            IDictionary<string, object> privateData = new Dictionary<string, object>();

            // Defaulting to AllowAll makes an absent value fail the test.
            RegValueRestrictNtlmOutgoing restrictNtlmOutgoingValue = RegValueRestrictNtlmOutgoing.AllowAll;
            // Kept outside the try so that the private data can later tell an absent value (null)
            // from a value that was read.
            object regValue = null;
            try
            {
                // https://admx.help/?Category=Windows_10_2016&Policy=SecGuide.Machine::ntlm_outgoingntlmtraffictoremoteservers
                // e.g. Allow all = 0x0; Audit all =  0x1; Deny all = 0x2
                regValue = RegistryHelper.GetRegistryValue(@"System\CurrentControlSet\Control\Lsa\MSV1_0", "RestrictSendingNTLMTraffic");
                if (regValue != null)
                {
                    // Unboxing to the enum only works when the stored object is an int. Another
                    // type, such as a string, throws InvalidCastException, and the value stays
                    // AllowAll. A number outside 0 to 2, such as 5, casts without error to an
                    // unnamed value that is not DenyAll.
                    restrictNtlmOutgoingValue = (RegValueRestrictNtlmOutgoing)regValue;
                }
            }
            catch (System.Exception ex)
            {
                // It is possible that the registry value may not exist. Log this as a DEBUG message.
                logger.Debug(ex, "Failed to retrieve Network security: Restrict NTLM: Outgoing NTLM traffic to remote servers registry value (they may not exist)");
            }

            int failed;
            // Only DenyAll passes. AuditAll fails as well, as the description states.
            if (restrictNtlmOutgoingValue == RegValueRestrictNtlmOutgoing.DenyAll)
            {
                failed = 0;
            }
            else
            {
                failed = 1;
            }

            publicData.Add("This setting is safe", restrictNtlmOutgoingValue == RegValueRestrictNtlmOutgoing.DenyAll);
            if (failed > 0)
            {
                severity = Severity.High;
                actionItems.Add("Configure this setting to \"Deny all\".");
                // If the cast threw, regValue is non-null while the enum is still at its AllowAll
                // default, so "AllowAll" is shown. An unnamed value such as 5 prints as "5".
                privateData.Add("This policy setting is", regValue == null ? "Not configured" : restrictNtlmOutgoingValue.ToString());
            }

            return Task.FromResult(new TestResult(failed, severity, actionItems, publicData, privateData));
        }
    }
}
