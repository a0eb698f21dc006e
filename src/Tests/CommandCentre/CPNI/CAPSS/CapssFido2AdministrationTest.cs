/*
 * Finds administrator operator groups that do not enforce multi-factor logon and reports them as a
 * High finding. DoTestAsync builds the query around AdminPrivileges and passes it with
 * GenerateResults to DatabaseHelper.ExecuteQueryAndProcess. GenerateResults reads the matching
 * groups and builds the TestResult, whose count is the number of groups found.
 */
namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS
{
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Threading.Tasks;
    using Base;
    using Results;
    using Utils;

    [TestID("229F0C05-C015-4BB9-B526-71E249933BAE")]
    internal class CapssFido2AdministrationTest : CapssTestBase
    {
        public CapssFido2AdministrationTest(ITestParams testParams) : base(testParams)
        {
        }

        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles) => base.ContainsProfile(runningProfiles) || ContainsAnyAacsProfile(runningProfiles);

        public override string GetTestProfiles => GetCappsAndAacsProfile;

        public override string GetTestName() => GetPrefixedTestName("Administrators Require Multi-Factor Authorisation");

        protected override Category GetCategory() => Category.Configuration;

        protected override string GetDescription()
        {
            return "Administrators require FIDO2 to logon.";
        }


        protected override Task<TestResult> DoTestAsync()
        {
            // A group matches when it meets three conditions. It is live and local (no deletion
            // time, HomeServerID 0). It holds at least one privilege whose GlobalID is in
            // AdminPrivileges. It has EnforceMultiFactorLogon = 0. The subquery groups by
            // OperatorClubID so each club appears once in the IN list. The AdminPrivileges values
            // are joined with commas directly into the SQL text.
            return
                DatabaseHelper.ExecuteQueryAndProcess(
                        "SELECT ft.ID, ft.Name\r\n                            FROM OperatorClub oc\r\n\t                            JOIN FTItem ft ON oc.FTItemID = ft.ID\r\n                            WHERE ft.DeletionTime IS NULL AND \r\n\t                            ft.HomeServerID = 0 AND \r\n\t                            oc.FTItemID in (SELECT pp.OperatorClubID \r\n\t\t\t\t\t                            FROM OperatorClubPrivilegePair pp\r\n\t\t\t\t\t\t                            JOIN FTItem p ON p.ID = pp.PrivilegeID\r\n\t\t\t\t\t                            WHERE p.GlobalID in (" +
                        string.Join(",", AdminPrivileges) +
                        ")\r\n                                                GROUP BY pp.OperatorClubID) AND\r\n\t                            oc.EnforceMultiFactorLogon = 0",
                        GenerateResults);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader dataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            var operatorGroups = new List<OperatorGroup>();

            // Severity and the recommendation are set from HasRows before any row is read. With no
            // rows, severity stays None (not Pass) and the count is 0.
            if (dataReader.HasRows)
            {
                severity = Severity.High;
                recommendations.Add("Enforce FIDO2 multi-factor logon for administrator Operator Groups.");

                while (await dataReader.ReadAsync())
                {
                    // Column 0 must be an int ID and column 1 a string name. A NULL in either
                    // column makes the cast throw.
                    var id = (int)dataReader[0];
                    var name = (string)dataReader[1];
                    operatorGroups.Add(new OperatorGroup(id, name));
                }
            }

            summary.Add("Number of Operator Groups with administration privileges not configured to enforce FIDO2 multi-factor logon.", operatorGroups.Count);
            details.Add("Operator Groups with administation privileges not enforcing FIDO2 multi-factor logon", operatorGroups);

            return new TestResult(operatorGroups.Count, severity, recommendations, summary, details);
        }
    }
}
