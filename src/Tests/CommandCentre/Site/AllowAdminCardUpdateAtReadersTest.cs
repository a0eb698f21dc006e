/*
 * Reads the single server-wide EnableKeyLoading value from SingleValues and reports High severity
 * with one recommendation when it is set.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    [TestID("79353294-7698-46B6-BB29-C66EBD400162")]
    internal class AllowAdminCardUpdateAtReadersTest : Test
    {
        public AllowAdminCardUpdateAtReadersTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.ExtendedUnknown;
        }

        protected override string GetDescription()
        {
            return "Checks whether Allow Admin card update at readers has been enabled on the server. If it has, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>
            {
                Severity.None,
                Severity.High
            };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Convert.ToBoolean turns a nonzero numeric or bit result into true and zero into
            // false, and a null reference becomes false.
            bool enableKeyLoading = Convert.ToBoolean(await DatabaseHelper.ExecuteScalar("SELECT EnableKeyLoading FROM SingleValues", true));

            if (enableKeyLoading)
            {
                recommendations.Add($"Disable Admin card update at readers");
            }

            // The setting counts as at most one flagged item, so the count is 1 when it is enabled
            // and 0 otherwise. The details dictionary stays empty in both cases, and only the
            // summary records the flag.
            int flaggedItemCount = enableKeyLoading ? 1 : 0;
            Severity severity = enableKeyLoading ? Severity.High : Severity.None;
            summary.Add("Allow Admin card update at readers enabled", enableKeyLoading);
            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }
    }
}
