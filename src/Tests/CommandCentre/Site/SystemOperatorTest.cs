/*
 * Flags an enabled system operator in the root division that can log on to Command Centre, and
 * rates the run High. DoTestAsync runs one query joining Operator to FTItem and processes the rows
 * in an inline lambda. The lambda builds an Operator item per row, counts them and fills the
 * result. Runs below release 810 are reported as not supported.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    /// <summary>
    /// Checks if the local System Operator is enabled.
    /// </summary>
    [TestID("FE4E6B79-AB9D-4937-8DCB-BE85598547A0")]
    internal class SystemOperatorTest : Test
    {
        /// <summary>
        /// Creates a new instance of the System Operator Test.
        /// </summary>
        /// <param name="testParams">Test parameters specifying the operation environment.</param>
        public SystemOperatorTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <inheritdoc cref="Test.GetCategory"/>
        protected override Category GetCategory()
        {
            return Category.Users;
        }

        /// <inheritdoc cref="Test.GetDescription"/>
        protected override string GetDescription()
        {
            return "Checks if the local System Operator is enabled. If yes, the test is flagged with High Severity.";
        }

        /// <inheritdoc cref="Test.GetRunnability"/>
        public override TestRunnability GetRunnability()
        {
            var baseRunnability = base.GetRunnability();
            // Only a Runnable base verdict is narrowed to VersionNotSupported when the release is
            // below 810; other base verdicts pass through.
            if (baseRunnability == TestRunnability.Runnable && TestParams.Version.Release < 810)
            {
                return TestRunnability.VersionNotSupported;
            }
            return baseRunnability;
        }

        /// <inheritdoc cref="Test.GetPossibleSeverities"/>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        /// <inheritdoc cref="Test.DoTestAsync"/>
        protected override async Task<TestResult> DoTestAsync()
        {
            // The implicit join on FTItemID and the subquery on SingleValues limit matches to
            // operators whose item sits in the root division. Both IsSystemOperator and
            // AllowCommandCentreLogon must be 1.
            return await DatabaseHelper.ExecuteQueryAndProcess<TestResult>(
                "Select op.FTItemID, ft.Name, op.LogonName " +
                "From Operator op, FTItem ft " +
                "Where op.IsSystemOperator = 1 and op.AllowCommandCentreLogon = 1" +
                " and op.FTItemID = ft.ID AND ft.DivisionID = (select RootDivisionID from SingleValues)",
                async dataReader =>
                {
                    var testSeverity = Severity.None;
                    ICollection<string> testRecommendations = new List<string>();
                    IDictionary<string, object> testSummary = new Dictionary<string, object>();
                    IDictionary<string, object> testDetails = new Dictionary<string, object>();

                    var operators = new List<Operator>();

                    if (dataReader.HasRows)
                    {
                        while (await dataReader.ReadAsync())
                        {
                            // Column positions follow the SELECT: 0 is the operator's FTItemID, 1
                            // the item name and 2 the logon name.
                            var id = (int)dataReader[0];
                            var name = (string)dataReader[1];
                            var logon = (string)dataReader[2];

                            operators.Add(new Operator(id, name, logon));
                        }
                    }

                    // Every matching operator row counts as one flagged item. Several system
                    // operators in the root division give a higher count but the same High
                    // severity.
                    var itemFlaggedCount = operators.Count;
                    // This summary entry is always present, and is false when nothing matched. The
                    // operator list goes into details only when at least one operator is found.
                    testSummary.Add("Local System Operator is enabled", itemFlaggedCount > 0);

                    if (itemFlaggedCount > 0)
                    {
                        testSeverity = Severity.High;
                        testRecommendations.Add("Use named advanced user accounts in place of the system operator.");
                        // Inside this branch operators.Count is always above 0, so this entry is
                        // always true.
                        testSummary.Add("Enabled Local System Operator", operators.Count > 0);
                        testDetails.Add("Enabled Local System Operator", operators);          
                    }

                    return new TestResult(itemFlaggedCount, testSeverity, testRecommendations, testSummary, testDetails);

                });
        }

        private class Operator : Item
        {
            /// <summary>
            /// Keeps the logon name read from column 2 alongside the inherited item data.
            /// </summary>
            public string Logon { get; }

            public Operator(int id, string name, string logon) : base(id, name)
            {
                Logon = logon;
            }
        }
    }
}
