/*
 * Reads the event redaction settings from the SingleValues table. It rates them High when
 * redaction is enabled, manually or automatically, and the minimum age of events before redaction
 * is under MIN_DAYS_NORMAL days. GetRunnability applies the same licence and release gating as the
 * other redaction tests.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Redaction
{
    [TestID("115C0CCF-FBB1-448A-B060-E1B937908369")]
    internal class RedactionMinDaysTimeTest : Test
    {
        /// <summary>
        /// The threshold in days, also quoted in the description and in the recommendation text.
        /// </summary>
        private int MIN_DAYS_NORMAL = 400;

        public RedactionMinDaysTimeTest(ITestParams testParams)
            : base(testParams) { }

        protected override Category GetCategory() => Category.Configuration;

        public override TestRunnability GetRunnability()
        {
            if (!LicenseHelper.IsFeatureEnabled(CCFeature.PIIRedaction))
            {
                return TestRunnability.VersionNotSupported;
            }

            var runnable = base.GetRunnability();
            if (runnable == TestRunnability.Runnable && TestParams.Version.Release < 880)
            {
                return TestRunnability.VersionNotSupported;
            }
            return runnable;

        }

        public override string GetTestName() => "Redaction Minimum Days Time Test";

        protected override string GetDescription() =>
            $"Checks for the number of days before a cardholder's events are redacted. Anything below {MIN_DAYS_NORMAL} days is high.";

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity>
        {
            Severity.None,
            Severity.High
        };

        protected override async Task<TestResult> DoTestAsync()
        {
            return await DatabaseHelper.ExecuteQueryAndProcess(@"SELECT MinDaysBeforeChEventRedaction, RedactionEnabled, AutoRedactionEnabled FROM SingleValues",
              (SqlDataReader reader) =>
              {
                  return ProcessRedactionSettings(reader);
              }, true);
        }

        private async Task<TestResult> ProcessRedactionSettings(SqlDataReader dataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            var earliestRedactionDate = 0;
            var manualRedactionEnabled = false;
            var autoRedactionEnabled = false;

            // Only the first row is read. With no rows the defaults stand (0 days and both flags
            // false), which gives None because neither flag is set.
            if(dataReader.HasRows)
            {
                await dataReader.ReadAsync();
                // The casts expect non-null int and bit columns, and a DBNull value would make a
                // cast throw.
                earliestRedactionDate = (int)dataReader[0];
                manualRedactionEnabled = (bool)dataReader[1];
                autoRedactionEnabled = (bool)dataReader[2];
            }

            // For example, auto redaction on with 365 days gives 365 < 400, so the result is High.
            // At exactly 400 days it is None. With both flags off, even 0 days gives None.
            if((manualRedactionEnabled || autoRedactionEnabled) && earliestRedactionDate < MIN_DAYS_NORMAL){
                severity = Severity.High;
                recommendations.Add($"Consider increasing the earliest redactable date to {MIN_DAYS_NORMAL} or more");
            }

            // All three settings are reported even when severity is None, and details stays empty.
            summary.Add("MinDaysBeforeChEventRedaction", earliestRedactionDate);
            summary.Add("ManualRedactionEnabled", manualRedactionEnabled);
            summary.Add("AutoRedactionEnabled", autoRedactionEnabled);
            // The result count is 1 when the severity is High and 0 otherwise.
            return new TestResult(severity == Severity.None ? 0 : 1, severity, recommendations, summary, details);
        }
    }
}
