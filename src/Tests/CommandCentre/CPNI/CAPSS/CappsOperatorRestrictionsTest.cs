/*
 * Checks three operator logon restrictions stored in OperatorSiteRestrictions and reports a Medium
 * finding when any of them is set the wrong way. DoTestAsync passes the query and GenerateResults
 * to DatabaseHelper.ExecuteQueryAndProcess, and GenerateResults builds the whole TestResult from
 * the reader.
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

    [TestID("48FAF7FB-D9E1-49D7-9D42-41BA8550005C")]
    internal class CappsOperatorRestrictionsTest: CapssTestBase
    {
        public CappsOperatorRestrictionsTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <summary>
        /// The test applies under the base profiles, or under any AACS profile when the base
        /// profiles do not match.
        /// </summary>
        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles) => base.ContainsProfile(runningProfiles) || ContainsAnyAacsProfile(runningProfiles);

        public override string GetTestProfiles => GetCappsAndAacsProfile;

        public override string GetTestName() => GetPrefixedTestName("Check Operator Restrictions");

        protected override string GetDescription()
        {
            return
                "Check that the appropriate operator restrictions have been enabled.\r\n    Server Properties > Operator Defaults > Operator Restrictions\r\n    •\tEnable workstation restrictions is enabled\r\n    •\tPrevent logon at multiple workstations is enabled\r\n    •\tRemember logon name from last logon is disabled";
        }

        protected override Category GetCategory() => Category.Users;

        protected override Task<TestResult> DoTestAsync()
        {
            return DatabaseHelper.ExecuteQueryAndProcess(
                        "SELECT OneSessionPerLogon,\r\n    EnableWorkstationRestrictions,\r\n    RememberLastUsername\r\nFROM OperatorSiteRestrictions", GenerateResults);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader dataReader)
        {
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Only the first row is read. If the table is empty, nothing is added to summary or
            // details, and the test passes with count 0.
            if (await dataReader.ReadAsync())
            {
                // The first two flags are int columns where 0 means off, and the third is a bit
                // column read as bool. A 0 in either int flag, or true in the third, adds a detail
                // entry. For example, the values 1, 0, false give one detail, "Prevent logon at
                // multiple workstations".
                var enforceUniqueLogon = (int)dataReader[0];
                var enableWsRestrictions = (int)dataReader[1];
                var rememberLastUsername = (bool)dataReader[2];
                if (enableWsRestrictions == 0) { details.Add("Enable workstation restrictions", "Disabled"); }
                if (enforceUniqueLogon == 0) { details.Add("Prevent logon at multiple workstations", "Disabled"); }
                if (rememberLastUsername == true) { details.Add("Remember logon name from last logon", "Enabled"); }

                if (details.Any())
                {
                    recommendations.Add("Configure Operator Restrictions to meet requirements");
                }
                summary.Add("Operator restrictions configured", !recommendations.Any());
            }
            // Count is 1 or 0, not the number of failing settings. With all three settings wrong,
            // the result is still count 1 with Medium severity.
            var severity = recommendations.Any() ? Severity.Medium : Severity.Pass;
            return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);

        }
    }
}
