/*
 * Checks the license through LicenseHelper.CheckLicenseValid and rates the run Critical unless it
 * reports a valid license. The helper returns text, which DoTestAsync parses as a boolean. An
 * empty string, a parse failure or any exception from the helper all end in the same catch block,
 * which logs the error and reports an invalid license. Runs below release 860 are reported as not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    /// <summary>
    /// Checks if the license is valid.
    /// </summary>
    [TestID("12EA3EDE-9E8B-4CC2-A7C6-9253C76F8DBA")]
    internal class ValidLicenseTest : Test
    {
        /// <summary>
        /// One NLog logger per class, used only to record the exception text when the license check
        /// fails.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Constructor, setting reference to <see cref="ITestParams"/>.
        /// </summary>
        /// <param name="testParams">Interface to the test parameters</param>
        public ValidLicenseTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <inheritdoc cref="Test.GetRunnability"/>
        public override TestRunnability GetRunnability()
        {
            var baseRunnability = base.GetRunnability();
            // As with the other version gates, only a Runnable base verdict becomes
            // VersionNotSupported when the release is below 860.
            if (baseRunnability == TestRunnability.Runnable && TestParams.Version.Release < 860)
            {
                return TestRunnability.VersionNotSupported;
            }
            return baseRunnability;
        }

        /// <inheritdoc cref="Test.GetCategory"/>
        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        /// <inheritdoc cref="Test.GetTestName"/>
        public override string GetTestName()
        {
            return "License Validity Test";
        }

        /// <inheritdoc cref="Test.GetDescription"/>
        protected override string GetDescription()
        {
            return "Checks for a valid license file. If an invalid license file is found, the test is flagged with Critical Severity.";
        }

        /// <inheritdoc cref="Test.GetPossibleSeverities"/>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Critical };
        }

        /// <inheritdoc cref="Test.DoTestAsync"/>
        protected override async Task<TestResult> DoTestAsync()
        {
            var severity = Severity.None;
            ICollection<string> testRecommendations = new List<string>();
            IDictionary<string, object> testSummary = new Dictionary<string, object>();
            IDictionary<string, object> testDetails = new Dictionary<string, object>();
            var validLicense = string.Empty;
            try
            {
                // The helper's result is a string rather than a bool; an empty string is treated
                // as no readable license file.
                validLicense = LicenseHelper.CheckLicenseValid();
                if (validLicense != string.Empty)
                {
                    // bool.Parse accepts only "true" or "false" text, ignoring case and
                    // surrounding whitespace. Anything else throws FormatException, which the
                    // catch below reports as an invalid license.
                    if (bool.Parse(validLicense))
                    {
                        testSummary.Add("License file present and valid.", null);
                    }
                    else
                    {
                        severity = Severity.Critical;
                        testRecommendations.Add("Invalid license file in use. Please request a new license file");
                        testSummary.Add("Invalid license file in use", 1);
                        testDetails.Add("The license file has been corrupted and is not valid.", 0);
                    }
                }
                else
                {
                    // Throwing here sends the empty case through the catch block, so it gets the
                    // same logging and Critical result.
                    throw new Exception("No license file found or error in reading the file.");
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.ToString());
                severity = Severity.Critical;
                testRecommendations.Add("Invalid license file found. Please request a new license file.");
                testSummary.Add("Invalid license file in use", 1);
                testDetails.Add("Invalid license file found.", 0);

            }
            // The flagged count comes from severity: 0 when the license is valid, and 1 on both
            // the invalid and exception paths. The method awaits nothing else, so the result is
            // already complete when returned.
            return await Task.FromResult(new TestResult(severity == Severity.None ? 0 : 1, severity, testRecommendations, testSummary, testDetails));
        }
    }
}
