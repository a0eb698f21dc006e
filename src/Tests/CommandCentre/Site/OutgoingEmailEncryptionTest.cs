/*
 * Flags outgoing email notifications that are sent without encryption settings. If notifications
 * are turned off in SingleValues, the test returns an unflagged result at once. Otherwise it
 * checks the SSL flag. It checks the certificate-validation flag only where that column exists.
 * Each disabled option adds a recommendation and a detail entry, raises the severity to High and
 * adds one to the flagged count.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Zalmelin.Security.SecurityHealthCheck.Results;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    [TestID("A187B57E-1EB0-43FA-A971-BB9E811B9569")]
    internal class OutgoingEmailEncryptionTest : Test
    {
        public OutgoingEmailEncryptionTest(ITestParams testParams)
            : base(testParams)
        {
        }

        public override TestRunnability GetRunnability()
        {
            // Unlike the other site tests, the version check comes first, so any version below
            // 8.30 is reported unsupported whatever the base verdict would be.
            var v830 = new CommandCentreVersion(830, 0);
            if (TestParams.Version < v830)
            {
                return TestRunnability.VersionNotSupported;
            }
            return base.GetRunnability();
        }

        protected override Category GetCategory() => Category.ServerSettings;

        protected override string GetDescription()
        {
            return "Checks to ensure that Outgoing Email Notifications are configured to use encryption. " +
                "If Email Notifications are enabled and the 'SSL' and 'Validate Server Certificate' options are not enabled, " +
                "the test is flagged with High Severity.";
        }

        /// <summary>
        /// Both failing options map to High, so no middle severity exists.
        /// </summary>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity> { Severity.None, Severity.High };

        protected override async Task<TestResult> DoTestAsync()
        {
            int flaggedItemCount = 0;
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // This early return leaves summary and details empty, so a disabled feature reports
            // nothing at all.
            if (await DatabaseHelper.QueryBool("SingleValues", "NotifyEmailOutEnabled") == false)
            {
                return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
            }

            var sslEnabled = await DatabaseHelper.QueryBool("SingleValues", "NotifyEmailOutSSL");

            if (sslEnabled == false)
            {
                severity = Severity.High;
                recommendations.Add("When using Email Notifications, enable encryption using the 'SSL' option.");
                details.Add("Server Settings > Outgoing Email => Use SSL", sslEnabled);
                flaggedItemCount++;
            }

            // On schemas without NotifyEmailOutCertValidation, only SSL is graded.
            if (await DatabaseHelper.IsValidColumn("SingleValues", "NotifyEmailOutCertValidation"))
            {
                var certValidationEnabled = await DatabaseHelper.QueryBool("SingleValues", "NotifyEmailOutCertValidation");

                if (certValidationEnabled == false)
                {
                    severity = Severity.High;
                    recommendations.Add("When using Email Notifications, enable certificate validation using the 'Validate Server Certificate' option.");
                    details.Add("Server Settings > Outgoing Email => Validate Server Certificate", certValidationEnabled);
                    // The count ranges from 0 to 2, one for each disabled option; with both
                    // disabled, two recommendations and two details are reported.
                    flaggedItemCount++;
                }
            }

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }
    }
}
