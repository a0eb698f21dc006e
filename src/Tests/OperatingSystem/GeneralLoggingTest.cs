/*
 * Reads the Command Centre registry value named by RegGeneralLoggingKey, turns it into a boolean,
 * and returns a TestResult. A true value fails with Medium severity and one action item. A
 * missing, false or unreadable value passes with None. The same flag is written to both the public
 * and private data.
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
    /// Determine if General Logging is enabled from Command Centre
    /// </summary>
    [TestID("20537C60-EC17-4B9E-812A-4B5E07450D01")]
    internal class GeneralLoggingTest : Test
    {
        /// <summary>
        /// Used only to log, at debug level, an exception thrown while reading or converting the
        /// value.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private string RegGeneralLoggingKey => "GeneralOn";

        /// <summary>
        /// Constructor for <see cref="GeneralLoggingTest"/>
        /// </summary>
        /// <param name="testParams"></param>
        public GeneralLoggingTest(ITestParams testParams) : base(testParams)
        { }

        /// <inheritdoc/>
        protected override Category GetCategory()
        {
            // ExtendedUnknown is one of the categories that TestSetCreator.GenerateTests excludes
            // from its generated set.
            return Category.ExtendedUnknown;
        }

        /// <inheritdoc/>
        protected override string GetDescription()
        {
            return "Checks whether General Logging from Command has been enabled by examining the Command Centre's registry view for the 'GeneralOn' key. If the key is not found it is assumed that General Logging is disabled. If General Logging is enabled, the test is flagged with Medium Severity.";
        }

        /// <inheritdoc/>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.Medium };
        }

        /// <inheritdoc/>
        protected override Task<TestResult> DoTestAsync()
        {
            ICollection<string> actionItems = new List<string>();

            IDictionary<string, object> publicData = new Dictionary<string, object>();
            IDictionary<string, object> privateData = new Dictionary<string, object>();

            // Starts false, so a read or conversion that throws leaves the test passing.
            bool hasLoggingValue = false;

            try
            {
                object regValue = RegistryHelper.GetCommandCentreRegistryValue(RegGeneralLoggingKey);
                // Convert.ToBoolean maps a numeric value to true when it is nonzero. For example,
                // a DWORD of 1 gives true and 0 gives false. A string must read "True" or "False",
                // ignoring case. Any other string, such as "1", throws FormatException, which the
                // catch below absorbs.
                hasLoggingValue = regValue != null && System.Convert.ToBoolean(regValue);
            }
            catch (System.Exception ex)
            {
                // It is possible that the general logging registry value may not exist. Log this as a DEBUG message.
                logger.Debug(ex, "Could not retrieve GeneralLogging registry value (it may not exist)");
            }

            if (hasLoggingValue)
            {
                actionItems.Add("Disable general logging.");
            }

            // Severity and failure count both come from the one flag, so they always agree: Medium
            // with 1, or None with 0.
            var severity = hasLoggingValue ? Severity.Medium : Severity.None;
            int failed = hasLoggingValue ? 1 : 0;

            publicData.Add("General Logging enabled", hasLoggingValue);
            privateData.Add("General Logging enabled", hasLoggingValue);

            return Task.FromResult(new TestResult(failed, severity, actionItems, publicData, privateData));
        }
    }
}
