/*
 * Flags operators with a blank password. It gives OperatorPasswordTest the single candidate
 * string.Empty to compare against, then turns the operators the base flags into a result. Any
 * flagged operator makes the result Critical.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System.Collections.Generic;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Password
{
    /// <summary>
    /// A test that checks whether any Operator has a blank password
    /// </summary>
    [TestID("60FCEBE2-FEFF-454E-A731-D7FC0FE17C03")]
    internal class BlankOperatorPasswordTest : OperatorPasswordTest
    {
        public BlankOperatorPasswordTest(ITestParams testParams)
            : base(testParams) { }

        protected override string GetDescription() => "Checks for Operators that have Command Centre Logon enabled and have a blank password. If any are found," +
            " the test is flagged with Critical Severity. From vEL7.70 this test can only be run if the site's Recovery Code is entered.";

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity>
        {
            Severity.None,
            Severity.Critical
        };

        /// <summary>
        /// The base checks each operator against this list. Here the list holds only the empty
        /// string, whatever the operator's details are.
        /// </summary>
        protected override IEnumerable<string> GetPasswordsToCheckFor(Operator op) => new List<string> { string.Empty };

        protected override TestResult GenerateResults(ICollection<Operator> flaggedPasswordOperators)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
           
            // With no flagged operators the severity stays None and no recommendation is added.
            // The result count and the summary count are always the same number.
            if (flaggedPasswordOperators.Count > 0)
            {
                severity = Severity.Critical;
                recommendations.Add("Set appropriate Operator passwords.");
            }
            var resultCount = flaggedPasswordOperators.Count;
            summary.Add("Number of Operators with blank passwords", flaggedPasswordOperators.Count);
            details.Add("Operators with blank passwords", flaggedPasswordOperators);
            return new TestResult(resultCount, severity, recommendations, summary, details);

        }

    }
}
