/*
 * Compares the site password policy in OperatorSiteRestrictions against fixed minimums and reports
 * a Medium finding when any setting falls short. The constants hold the thresholds, and they are
 * used in two places: interpolated into the GetDescription text, and compared with the columns
 * that GenerateResults reads from the first row. GenerateResults then builds the whole TestResult.
 */
namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS
{
    using Base;
    using Results;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Threading.Tasks;
    using Utils;

    [TestID("4F580A9B-E095-40BC-91A9-A688213ED35D")]
    internal class CappsPasswordPolicyTest : CapssTestBase
    {
        /// <summary>
        /// A setting fails when length is below CAPSS_PW_LEN, when the change interval is above
        /// CAPSS_PW_CHANGE_INTERVAL minutes, or when the history is below
        /// CAPSS_REMEMBER_EXPIRED_PW. PasswordExpireTime must equal PW_EXPIRY_DISABLED.
        /// USE_COMPLEX_PASSWORDS is a bit mask tested against ComplexPasswords.
        /// </summary>
        private const int CAPSS_PW_LEN = 9;
        private const int CAPSS_PW_CHANGE_INTERVAL = 0;
        private const int CAPSS_REMEMBER_EXPIRED_PW = 999;
        private const int PW_EXPIRY_DISABLED = -1;
        private const int USE_COMPLEX_PASSWORDS = 128;

        public CappsPasswordPolicyTest(ITestParams testParams) : base(testParams)
        {
        }

        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles) => base.ContainsProfile(runningProfiles) || ContainsAnyAacsProfile(runningProfiles);

        public override string GetTestProfiles => GetCappsAndAacsProfile;

        public override string GetTestName() => GetPrefixedTestName("Check Password Policy");

        protected override string GetDescription()
        {
            // The thresholds are interpolated, so the description follows any change to the
            // constants. The expiry, complexity and repeat-character lines are fixed text.
            return $"Check that the Password Policy is configured to meet the minimum requirements.\r\nServer Properties > Operator Defaults > Password Policy\r\n•\tMinimum password length is {CAPSS_PW_LEN} or more\r\n•\tMinimum time between password changes is {CAPSS_PW_CHANGE_INTERVAL} minutes\r\n•\tPassword history to maintain is {CAPSS_REMEMBER_EXPIRED_PW}\r\n•\tExpire password is disabled\r\n•\tRequire a minimum of 3 out of 4 of upper case, lower case, numbers and special characters is enabled\r\n•\tDo not allow consecutive/repeating characters is enabled";
        }

        protected override Category GetCategory() => Category.Users;

        protected override Task<TestResult> DoTestAsync()
        {
            return
                DatabaseHelper.ExecuteQueryAndProcess(
                    "SELECT MinimumPasswordLength,\r\n    PasswordExpireTime,\r\n    RememberExpiredPasswords,\r\n    ComplexPasswords,\r\n    PasswordChangeInterval,\r\n    RestrictPatternsInPassword\r\nFROM OperatorSiteRestrictions", GenerateResults);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader dataReader)
        {
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Only the first row is read. With no row, the test passes with count 0 and empty
            // summary and details.
            if (await dataReader.ReadAsync())
            {
                // Column order must match the SELECT. ComplexPasswords is read as a byte and
                // RestrictPatternsInPassword as a bool, and any other type or a NULL makes the
                // cast throw.
                var minPwdLength = (int)dataReader[0];
                var pwdExpiryTime = (int)dataReader[1];
                var rememberExpiredPwd = (int)dataReader[2];
                var useComplexPwd = (byte)dataReader[3];
                var changeInterval = (int)dataReader[4];
                var restrictPatternsInPassword = (bool)dataReader[5];

                if (minPwdLength < CAPSS_PW_LEN) { details.Add("Minimum password length", minPwdLength); }
                // A change interval of 0 passes. An interval of 5 is reported with its value.
                if (changeInterval > CAPSS_PW_CHANGE_INTERVAL) { details.Add("Minimum time between password changes", changeInterval); }
                if (rememberExpiredPwd < CAPSS_REMEMBER_EXPIRED_PW) { details.Add("Password history to maintain", rememberExpiredPwd); }
                if (pwdExpiryTime != PW_EXPIRY_DISABLED) { details.Add("Expire password", "Enabled"); }
                // Only bit 128 of the byte is checked, so 129 passes and 127 fails whatever the
                // other bits hold.
                if ((useComplexPwd & USE_COMPLEX_PASSWORDS) == 0) { details.Add("Require at least 3 of 4 password complexity options", "Disabled"); }
                if (restrictPatternsInPassword == false) { details.Add("Do not allow 3 or more repeating or consecutive characters", "Disabled"); }

                if (details.Any())
                {
                    recommendations.Add("Configure Password Policy to meet the minimum requirements");
                }
                summary.Add("Operator password complexity is configured", !details.Any());
            }

            // Count is 1 or 0 however many settings fail. For example, length 8 with expiry
            // enabled gives two details but count 1.
            var severity = recommendations.Any() ? Severity.Medium : Severity.Pass;
            return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);

        }
    }
}
