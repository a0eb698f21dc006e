using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System;
using System.Collections.Generic;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Password
{
    /// <summary>
    /// A test that checks whether any Operator has the default password
    /// </summary>
    [TestID("D3D427B3-D20B-4ED3-879D-DE519745CDD1")]
    internal class DefaultOperatorPasswordTest : OperatorPasswordTest
    {
        public DefaultOperatorPasswordTest(ITestParams testParams)
            : base(testParams) { }

        protected override string GetDescription() => "Checks for Operators that have Command Centre Logon enabled and have a default password. If any are found," +
            " the test is flagged with Critical Severity. From vEL7.70 this test can only be run if the site's Recovery Code is entered.";

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity>
        {
            Severity.None,
            Severity.Critical
        };

        /// <summary>
        /// <para> Get a default passwords </para>
        /// ##### Default behaviour #####
        /// Default password pattern: F[LastName] e.g FBloggs
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<string> GetPasswordsToCheckFor(Operator op)
        {
            // The pattern is the first initial followed by the last name; for first name "Joe" and
            // last name "Bloggs" it gives "JBloggs". With an empty first name the last name alone
            // is used. A null FirstName or LastName is not handled here.
            var defaultPassword = op.FirstName.Length < 1 ? op.LastName : op.FirstName[0] + op.LastName;
            return new List<string> { defaultPassword };
        }

        protected override TestResult GenerateResults(ICollection<Operator> flaggedPasswordOperators)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            // Any operator whose password matches the pattern is Critical. The count and the
            // details list come from the same collection.
            if (flaggedPasswordOperators.Count > 0)
            {
                severity = Severity.Critical;
                recommendations.Add("Set appropriate Operator passwords.");
            }
            var resultCount = flaggedPasswordOperators.Count;
            summary.Add("Number of Operators with default passwords", flaggedPasswordOperators.Count);
            details.Add("Operators with default passwords", flaggedPasswordOperators);
            return new TestResult(resultCount, severity, recommendations, summary, details);
        }
    }
}
