/*
 * Reads the auto-logon username and password values from the Command Centre registry view and
 * grades how many of them hold text. Both present gives High, exactly one gives Low, and neither
 * gives None with no failure. Any failure adds one action item. The username is reported in the
 * public data. The password text is never stored; only a flag for its presence goes into the
 * private data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem
{
    /// <summary>
    /// Determine if Windows Auto-logon is enabled
    /// </summary>
    [TestID("DC525C5F-EA50-4666-97B8-ACD181E6138F")]
    internal class AutoLogonTest : Test
    {
        /// <summary>
        /// Used only to record, at debug level, an exception thrown while reading either registry
        /// value.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Both value names are looked up through RegistryHelper.GetCommandCentreRegistryValue, not
        /// through a raw registry path.
        /// </summary>
        private string RegUsernameKey => "AutoLogonUserName";
        private string RegPasswordKey => "AutoLogonPassword";

        /// <summary>
        /// Constructor for <see cref="AutoLogonTest"/>
        /// </summary>
        /// <param name="testParams"></param>
        public AutoLogonTest(ITestParams testParams) : base(testParams)
        { }

        /// <inheritdoc/>
        protected override Category GetCategory()
        {
            // TestSetCreator.GenerateTests lists ExtendedUnknown among its excluded categories, so
            // it does not add this test to the set it builds.
            return Category.ExtendedUnknown;
        }

        /// <inheritdoc/>
        protected override string GetDescription()
        {
            return "Checks whether Auto-logon to Command Centre has been enabled on the current machine by examining the Command Centre's registry view for the ‘AutoLogonUserName’ and ‘AutoLogonPassword’ key. If both keys exist, the test is flagged with High Severity. If one key exists (erroneously), the test is flagged with Low Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            // The same three severities are set again on the result near the end of DoTestAsync,
            // so change both places together.
            return new List<Severity>() { Severity.None, Severity.Low, Severity.High };
        }

        protected override Task<TestResult> DoTestAsync()
        {
            int failed = 0;
            Severity severity = Severity.None;
            ICollection<string> actionItems = new List<string>();

            IDictionary<string, object> publicData = new Dictionary<string, object>();
            IDictionary<string, object> privateData = new Dictionary<string, object>();

            string username = string.Empty;
            string password = string.Empty;

            try
            {
                // The ?. yields null for a missing value, so username can end up null rather than
                // empty. If the first read throws, the second is skipped and the password stays
                // empty.
                username = RegistryHelper.GetCommandCentreRegistryValue(RegUsernameKey)?.ToString();
                password = RegistryHelper.GetCommandCentreRegistryValue(RegPasswordKey)?.ToString();
            }
            catch (System.Exception ex)
            {
                // It is possible that either the username or password registry value may not exist. Log this as a DEBUG message.
                logger.Debug(ex, "Failed to retrieve AutoLogon Username/Password registry value (they may not exist)");
            }

            // IsNullOrEmpty treats a missing value and an empty string alike, so an empty registry
            // entry counts as absent.
            bool hasUsername = !string.IsNullOrEmpty(username);
            bool hasPassword = !string.IsNullOrEmpty(password);



            // hasPassword == hasUsername is the same as checking they're both set or both not set
            if (hasPassword == hasUsername)
            {
                // if they're both set, it's bad but otherwise if they're both not set it's fine
                if (hasPassword)
                {
                    severity = Severity.High;
                    failed = 1;
                }
            }
            else
            {
                // Reached when exactly one value is set. For example, a username with an empty
                // password ends with failed = 1 and Low.
                severity = Severity.Low;
                failed = 1;
            }

            if (failed > 0)
            {
                actionItems.Add("Disable Auto-logon by removing credentials from the registry.");
            }

            // The username may be null or empty here. The password text itself never leaves this
            // method.
            publicData.Add("Auto-logon Username", username);
            privateData.Add("Auto-logon Password present", hasPassword);

            var result = new TestResult(failed, severity, actionItems, publicData, privateData);
            result.PossibleSeverities = new Severity[] { Severity.None, Severity.Low, Severity.High };

            return Task.FromResult(result);
        }
    }
}
