/*
 * Lists operator groups that are not deleted, have a HomeServerID of 0, have no
 * DisableInactivePeriod set and hold none of the administrator privileges, and reports them as a
 * high-severity finding. DoTestAsync runs one SQL query: its CTE collects the groups paired with
 * any privilege whose GlobalID is in AdminPrivileges, and the outer select keeps every other
 * qualifying group. GenerateResults turns each returned row into an OperatorGroup. The number of
 * groups becomes the result count, and the group list goes into details.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;

using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.AACS
{
    /// <summary>
    /// Ensure all non admin operators are disabled due to inactivity
    /// </summary>
    [TestID("064A0754-0183-4472-AC88-BE234748B761")]
    class AacsDisableInactiveOperators : AacsTestBase
    {
        public AacsDisableInactiveOperators(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return GetPrefixedTestName("Non-Admin Operators Disabled due to Inactivity");
        }

        protected override string GetDescription()
        {
            return "Non-administrator operator groups have 'Disable Operator logon' selected.";
        }

        protected override Category GetCategory()
        {
            return Category.ServerSettings;
        }

        /// <summary>
        /// The AdminPrivileges values are spliced directly into the SQL text with string.Join. They
        /// must therefore be valid SQL literals, and there must be at least one, because an empty
        /// IN list is not valid SQL.
        /// </summary>
        protected override async Task<TestResult> DoTestAsync()
        {
            //Creates a list of all the operator groups that have administrator privileges and checks if any of the other operator groups has 'Disable Operator logon' disabled.
            var nonAdminOperators = await DatabaseHelper.ExecuteQueryAndProcess($@"WITH cteOperatorGroups(OperatorGroupID) 
                           AS (SELECT ft.ID
                           FROM OperatorClub oc
                                JOIN FTItem ft ON oc.FTItemID = ft.ID
                                JOIN OperatorClubPrivilegePair pp on oc.FTItemID = pp.OperatorClubID
                                JOIN FTItem oft ON pp.PrivilegeID = oft.ID
                           WHERE ft.DeletionTime IS NULL AND
		                         ft.HomeServerID = 0 AND
		                         oft.GlobalID in ({ string.Join(",", AdminPrivileges)}))
	                       SELECT ft.ID, ft.Name
                           FROM OperatorClub oc
                           JOIN FTItem ft ON oc.FTItemID = ft.ID
                           WHERE ft.DeletionTime IS NULL AND
                                 ft.HomeServerID = 0 AND
						         oc.DisableInactivePeriod is NULL AND
                                 oc.FTItemID not in (SELECT OperatorGroupID FROM cteOperatorGroups)", GenerateResults);

            // Severity starts at None and becomes High only when at least one group is returned.
            var severity = Severity.None;
            var recommendations = new List<string>();
            var summary = new Dictionary<string, object>();
            var details = new Dictionary<string, object>();


            if (nonAdminOperators.Any())
            {
                severity = Severity.High;
                recommendations.Add("Configure 'Disable Operator logon after x days of inactivity' for non-admin operator");
            }

            // The summary count and the details list are added even when nothing is found, so a
            // passing run reports 0 and an empty list.
            summary.Add("Number of non-administrator operator groups not configured to be disabled due to inactivity.", nonAdminOperators.Count());
            details.Add("Non-administrator operator groups not enforcing disable due to inactivity", nonAdminOperators);

            // The count is the number of rows returned; three unconfigured groups give 3.
            return new TestResult(nonAdminOperators.Count, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Reads rows in order, taking column 0 as the int ID and column 1 as the string name. A
        /// null name makes the cast throw. When the reader has no rows, the result is an empty
        /// list.
        /// </summary>
        private async Task<List<CapssTestBase.OperatorGroup>> GenerateResults(System.Data.SqlClient.SqlDataReader dataReader)
        {
            List<CapssTestBase.OperatorGroup> operatorGroups = new List<CapssTestBase.OperatorGroup>();

            if (dataReader.HasRows)
            {
                while (await dataReader.ReadAsync())
                {
                    var operatorGroupId = (int)dataReader[0];
                    var operatorGroupName = (string)dataReader[1];

                    // OperatorGroup resolves to the nested type inherited from CapssTestBase
                    // through AacsTestBase, the same type named in the return signature.
                    operatorGroups.Add(new OperatorGroup(operatorGroupId, operatorGroupName));
                }

            }
            return operatorGroups;
        }
    }

}
