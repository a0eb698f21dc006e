/*
 * Grades the server's operator password policy read from OperatorSiteRestrictions. DoTestAsync
 * sends one query and hands the reader to ProcessConfigs, which builds the whole result. That
 * query also reports whether the ComplexPasswords column is a tinyint. With a tinyint, complexity
 * and the three-or-four group rule are bit flags; otherwise the column is a plain bit. A short
 * minimum length or disabled complexity gives High. A weak change interval or history gives Low.
 * The expiry setting is only reported. The test is skipped for releases below 790 and for profiles
 * where HasCapssOrAacs is true.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    [TestID("E50BDCCD-46EB-43A0-82F7-A75924D8E750")]
    internal class LowComplexityPasswordTest : Test
    {
        // 32x use complex password bit.
        private const int USE_COMPLEX_PASSWORDS = 128;
        /// <summary>
        /// In the tinyint form, a set bit 1 means four character groups are required; when it is
        /// clear, three are required.
        /// </summary>
        private const int COMPLEX_GROUPS_BIT = 1;
        /// <summary>
        /// These values are used only as the group count shown in the details text.
        /// </summary>
        private const int THREE_COMPLEX_GROUPS = 3;
        private const int FOUR_COMPLEX_GROUPS = 4;

        public LowComplexityPasswordTest(ITestParams testParams)
            : base(testParams)
        {

        }

        protected override Category GetCategory() => Category.Users;

        protected override string GetDescription()
        {
            return "Checks the System settings to ensure complex password rules are enforced when " +
                "operators change passwords. We recommend the following settings via Server Properties > " +
                "Operator Defaults> Password Policy:"+
                "\r\n• Minimum password length is 10 or more"+
                "\r\n• Minimum time between password changes is 1 minute or more"+
                "\r\n• Password history to maintain is 10 or more"+
                "\r\n• Expire password can be on or off " +
                "\r\n• Require a minimum of 3 out of 4 of upper case, lower case, numbers and special characters is enabled" +
                "\r\nIf the minimum length is less than 10 or the Require a minimum of 3 out of 4 of upper case, lower case, numbers and special characters setting is " +
                "disabled or both are disabled, the test is flagged with High Severity. If any of the other settings are configured outside the recommendations, the test is flagged with Low Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity> { Severity.None, Severity.Low, Severity.High };

        public override TestRunnability GetRunnability()
        {
            var baseRunnability = base.GetRunnability();

            // Releases below 790 are unsupported only when the base verdict is Runnable.
            if (baseRunnability == TestRunnability.Runnable && TestParams.Version.Release < 790)
            {
                return TestRunnability.VersionNotSupported;
            }

            return baseRunnability;
        }

        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
        {
            // If any running profile matches, the test is excluded before the base profile check
            // is consulted.
            if (runningProfiles.Any(p => p.HasCapssOrAacs()))
            {
                return false;
            }
            return base.ContainsProfile(runningProfiles);
        }

        protected override Task<TestResult> DoTestAsync()
        {
            // The fifth column is 1 only when ComplexPasswords exists with type tinyint; ISNULL
            // turns no match into 0, so reader[4] is always a bit. The sixth column is read as a
            // byte or as a bool according to that bit.
            const string query = @"Select MinimumPasswordLength, PasswordChangeInterval, RememberExpiredPasswords, PasswordExpireTime, 
                         ISNULL((Select CAST(1 as bit) from INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'OperatorSiteRestrictions' AND COLUMN_NAME = 'ComplexPasswords' AND DATA_TYPE = 'tinyint'), CAST(0 as bit) ),
                         ComplexPasswords From OperatorSiteRestrictions";

            // ProcessConfigs builds the whole TestResult, so its task is returned as-is without
            // awaiting.
            return DatabaseHelper.ExecuteQueryAndProcess(query, ProcessConfigs);
        }

        private async Task<TestResult> ProcessConfigs(System.Data.SqlClient.SqlDataReader passwordConfigReader)
        {
            int flaggedItemCount = 0;
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // With no rows, nothing is read and the result is None, with empty summary and
            // details.
            if (passwordConfigReader.HasRows)
            {
                // Only the first row is graded.
                await passwordConfigReader.ReadAsync();

                // Some customers report that if there are multiple sites, these settings can be different on different sites.
                // But since this is a server setting and we only check the system server, we'll go ahead with server setting reporting.
                int minLength = (int)passwordConfigReader[0];
                // For example, a minimum length of 8 fails this check and 10 passes it.
                bool isMinLengthConfigured = minLength >= 10;

                int passwordInterval = (int)passwordConfigReader[1];
                // An interval of 0 fails; 1 or more passes.
                bool isPasswordIntervalConfigured = passwordInterval >= 1;

                int passHistory = (int)passwordConfigReader[2];
                bool isPasswordHistoryConfigured = passHistory >= 10;

                int expireTime = (int)passwordConfigReader[3];

                bool isNewMethod = (bool)passwordConfigReader[4];
                int complexConfig = 0;
                bool isComplexPassword;
                if (isNewMethod)
                {
                    // Tinyint values: 129 means complexity is on with four groups, 128 means on
                    // with three, and 1 means off, because bit 128 is clear.
                    complexConfig = (byte)passwordConfigReader[5];
                    isComplexPassword = (complexConfig & USE_COMPLEX_PASSWORDS) != 0;
                }
                else
                {
                    // Under the older bit schema there is no group flag, so only on or off is
                    // known.
                    isComplexPassword = (bool)passwordConfigReader[5];
                }

                // The older schema always shows three groups; for example, 129 & 1 = 1 gives four,
                // and 128 & 1 = 0 gives three.
                int complexGroups = !isNewMethod || (complexConfig & COMPLEX_GROUPS_BIT) == 0 ? THREE_COMPLEX_GROUPS : FOUR_COMPLEX_GROUPS;

                // High wins over Low: a short length or disabled complexity gives High even when
                // the interval and history also fail.
                if (!isMinLengthConfigured || !isComplexPassword)
                {
                    severity = Severity.High;
                }
                else if (!isPasswordIntervalConfigured || !isPasswordHistoryConfigured)
                {
                    severity = Severity.Low;
                }
                else
                {
                    severity = Severity.None;
                }

                // Details are recorded only for a flagged result, so a passing policy reports just
                // the summary.
                if (severity != Severity.None)
                {
                    flaggedItemCount = 1;
                    recommendations.Add("Set a more complex password policy.");
                    details.Add("Minimum password length", minLength);
                    details.Add("Minimum time between password changes in minutes", passwordInterval);
                    details.Add("Password history to maintain", passHistory);
                    // The expiry setting is shown as on when expireTime is positive, but it never
                    // affects the severity.
                    details.Add("Expire password is on", expireTime > 0);
                    details.Add($"Require {complexGroups} out of 4 of upper case, lower case, numbers and special characters is enabled", isComplexPassword);
                }

                // True only when nothing was flagged.
                summary.Add("Complex Password Policy", flaggedItemCount == 0);
            }

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }
    }
}
