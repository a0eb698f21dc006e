/*
 * Reports operator groups that hold the privilege the query matches by GlobalID, named in its
 * inline comment as DeleteCardholderHistory. GetRunnability gates the test on a licence feature
 * and the release number. DoTestAsync runs one query, and ProcessRedactionPrivilege turns the rows
 * into an Info-level result that lists each group.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System.Collections.Generic;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Redaction
{
    /// <summary>
    /// A test to check if there are any Operator Privileges set with 'delete cardholder history' enabled
    /// </summary>
    [TestID("308DDF8B-D314-4A54-8E7C-D0F36B0D93C1")]
    internal class RedactionDeleteCardholderHistoryPrivilege : Test
    {
        public RedactionDeleteCardholderHistoryPrivilege(ITestParams testParams)
            : base(testParams) { }

        protected override Category GetCategory() => Category.Configuration;

        /// <summary>
        /// The licence check comes first, so an unlicensed site gets VersionNotSupported whatever
        /// the base would return. The release is compared only when the base returns Runnable, and
        /// a release below 880 also gives VersionNotSupported. Any other value from the base is
        /// passed on unchanged.
        /// </summary>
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

        public override string GetTestName() => "Redaction Delete Cardholder History Privilege Test";

        protected override string GetDescription() =>
            "Checks the operator groups with ‘Delete Cardholder History’ privilege. If any operator groups are found, the test is flagged with Information Severity.";

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity>
        {
            Severity.None,
            Severity.Info
        };

        protected override async Task<TestResult> DoTestAsync()
        {
            // Only groups that are not deleted and have HomeServerID 0 are returned. The subquery
            // collects the IDs of groups paired with the privilege, and IN returns each group once
            // however many pairs it has.
            return await DatabaseHelper.ExecuteQueryAndProcess(@"SELECT ft.ID, ft.Name
                        FROM OperatorClub oc
	                        JOIN FTItem ft ON oc.FTItemID = ft.ID
                        WHERE ft.DeletionTime IS NULL AND 
	                        ft.HomeServerID = 0 AND 
	                        oc.FTItemID in (SELECT pp.OperatorClubID 
	                                        FROM OperatorClubPrivilegePair pp
					                        JOIN FTItem p ON p.ID = pp.PrivilegeID
					                        WHERE p.GlobalID = 'EC4C749A-C0EE-49F3-84B8-1B1D8E997BC1' -- DeleteCardholderHistory
                                            GROUP BY pp.OperatorClubID)",
            (SqlDataReader reader) =>
            {
                return ProcessRedactionPrivilege(reader);
            }, true);
        }

        private async Task<TestResult> ProcessRedactionPrivilege(SqlDataReader dataReader)
        {
            var severity = Severity.None;
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            var operatorGroups = new List<OperatorGroup>();
            
            // Severity becomes Info as soon as the reader has any rows, before they are read. No
            // recommendation is ever added by this test.
            if (dataReader.HasRows)
            {
                severity = Severity.Info;
                while (await dataReader.ReadAsync())
                {
                    // Columns are read by position, ID then Name, so this must match the SELECT
                    // order.
                    operatorGroups.Add(new OperatorGroup((int)dataReader[0], (string)dataReader[1]));
                }
            }

            summary.Add("Number of operator groups with ‘Delete Cardholder History’ privilege", operatorGroups.Count);
            details.Add("Operator groups with ‘Delete Cardholder History’ privilege", operatorGroups);
            // The group count is both the result count and the summary value. For example, three
            // groups give a count of 3 with Info severity.
            return new TestResult(operatorGroups.Count, severity, new List<string>(), summary, details);
        }

        private class OperatorGroup : Item
        {
            public OperatorGroup(int id, string name) : base(id, name)
            {
            }
        }
    }
}
