using System.Collections.Generic;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem
{
    /// <summary>
    /// Determine if Distributed Component Object Model is in use and raise an alert
    /// </summary>
    [TestID("E5481E56-8C3A-4ABF-A901-CAB1215A4235")]
    internal class DcomUseTest : Test
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Determine the severity that will be raised for the test should it fail
        /// </summary>
        /// <returns>MEL Version dependant Severity result</returns>
        private Severity GetFailSeverity()
        {
            // Versions from 790.0 onward give Critical; earlier ones give High. The list of
            // possible severities follows the same rule, so the two always agree.
            return TestParams.Version >= new CommandCentreVersion(790, 0) ? Severity.Critical : Severity.High;
        }
        /// <inheritdoc />
        public override string GetTestName()
        {
            return "DCOM Use Test";
        }

        /// <inheritdoc/>
        protected override string GetDescription()
        {
            return "Checks for the use of DCOM. If it is used the test is flagged with High Severity. This is raised to Critical Severity from vEL7.90 onwards.";
        }

        /// <inheritdoc/>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, GetFailSeverity() };
        }

        /// <summary>
        /// Constructor for <see cref="DcomUseTest"/>
        /// </summary>
        /// <param name="testParams"></param>
        public DcomUseTest(ITestParams testParams) : base(testParams)
        { }

        /// <inheritdoc/>
        protected override Category GetCategory()
        {
            // Marks the test ExtendedUnknown, which GenerateTests leaves out of every test set.
            return Category.ExtendedUnknown;
        }

        /// <inheritdoc/>
        protected override Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            ICollection<string> actionItems = new List<string>();

            IDictionary<string, object> publicData = new Dictionary<string, object>();
            IDictionary<string, object> privateData = new Dictionary<string, object>();

            bool isEnabled = false;

            try
            {
                string value = RegistryHelper.GetRegistryValue(@"SOFTWARE\Microsoft\Ole", "EnableDCOM")?.ToString();
                // Only "Y" counts as enabled, in any letter case. A missing value, an empty one or
                // any other value counts as disabled.
                isEnabled = !string.IsNullOrEmpty(value) && value.Equals("Y", System.StringComparison.OrdinalIgnoreCase);
            }
            catch (System.Exception ex)
            {
                // It is possible that the DCOM registry value may not exist. Log this as a DEBUG message.
                logger.Debug(ex, "Failed to retrieve DCOM registry value (it may not exist)");
            }


            // If the registry read fails, the result stays false and the test passes.
            int failed = (isEnabled) ? 1 : 0;
            if (isEnabled)
            {
                severity = GetFailSeverity();
                actionItems.Add("Disable DCOM.");
            }

            publicData.Add("DCOM enabled", isEnabled);
            privateData.Add("DCOM enabled", isEnabled);

            return Task.FromResult(new TestResult(failed, severity, actionItems, publicData, privateData));
        }
    }
}
