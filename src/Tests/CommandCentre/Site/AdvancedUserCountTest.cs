/*
 * Counts operators who get a specific privilege through operator-group membership in the root
 * division, then grades that count by size. DoTestAsync sends one SQL query to
 * DatabaseHelper.ExecuteQueryAndProcess with ProcessAdvancedUsers as the reader callback, and that
 * callback turns each row into an AdvancedUser item. The resulting collection sets the severity
 * and gives the summary its count. The whole collection goes into the details, and its size
 * becomes the flagged item count.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    [TestID("AC4D7255-62D8-46C0-8A42-278F05B70231")]
    internal class AdvancedUserCountTest : Test
    {
        public AdvancedUserCountTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Users;
        }

        protected override string GetDescription()
        {
            return "Checks how many Local Operators have Advanced User privileges in the Local Root Division. If this count is between 5 and 9 (inclusive), the test is flagged with Low Severity. If the count is 10 or more, the Severity is raised to High.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>
            {
                Severity.None,
                Severity.Low,
                Severity.High
            };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Get collection of advanced user operators
            ICollection<AdvancedUser> advancedUsers = await DatabaseHelper.ExecuteQueryAndProcess<ICollection<AdvancedUser>>(@"SELECT DISTINCT ft.ID, c.FirstName, c.LastName 
									                                FROM Operator o
                                                                    INNER JOIN FTItem ft on ft.ID = o.FTItemID 
                                                                    INNER JOIN Cardholder c on c.FTItemID = o.FTItemID 
                                                                    INNER JOIN OperatorClubMembershipPair ocmp on ocmp.OperatorID = o.FTItemID
                                                                    INNER JOIN OperatorClubPrivilegePair ocpp on ocpp.OperatorClubID = ocmp.OperatorClubID
                                                                    INNER JOIN OperatorClubDivision ocd on ocd.OperatorClubID = ocmp.OperatorClubID
                                                                    INNER JOIN Division div on div.ParentID is null and div.FTItemID = ocd.DivisionID                                                                            
                                                                    WHERE ocpp.PrivilegeID in (SELECT ft.ID FROM FTItem ft WHERE ft.GlobalID = '86840F01-4FD9-4EDA-89A2-B0F084DA0CA3' and ft.TypeID = 31) 
                                                                    		AND ft.DeletionTime IS NULL AND ocd.DivisionID = (SELECT RootDivisionID FROM SingleValues)
                                                                    ORDER BY c.FirstName, c.LastName", ProcessAdvancedUsers, true);

            // advancedUsers lists each non-deleted operator once, because of DISTINCT, even when
            // the operator reaches the privilege through several groups. The privilege is matched
            // by GlobalID and TypeID, and the group must be linked to the division that has no
            // parent and equals SingleValues.RootDivisionID. The list is ordered by first name,
            // then last name. The count is reported as flagged items even below the threshold, so
            // three such operators give a flagged count of 3 with Severity.None.
            int flaggedItemCounter = advancedUsers.Count;

            if (advancedUsers.Any())
            {
                // Five or more operators add a recommendation, and the ternary then picks Low for
                // 5 to 9 and High from 10 up, so a count of 7 gives Low and 12 gives High.
                if (advancedUsers.Count >= 5)
                {
                    recommendations.Add("Review Advanced Users in Root Division and reduce privileges where practical.");
                    severity = advancedUsers.Count <= 9 ? Severity.Low : Severity.High;
                }
            }

            summary.Add("Number of Advanced User Operators", advancedUsers.Count);
            details.Add("Advanced User Operators", advancedUsers);
            return new TestResult(flaggedItemCounter, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Reader callback for the query above. It reads column 0 as the item ID and joins columns
        /// 1 and 2 with a space to form the name. A NULL in any of these columns makes the cast
        /// throw InvalidCastException, since DBNull cannot be cast to int or string. An empty
        /// result set yields an empty list, not null.
        /// </summary>
        private async Task<ICollection<AdvancedUser>> ProcessAdvancedUsers(SqlDataReader advancedUserDataReader)
        {
            ICollection<AdvancedUser> advancedUsers = new List<AdvancedUser>();

            if (advancedUserDataReader.HasRows)
            {
                while (await advancedUserDataReader.ReadAsync())
                {
                    int advanceUserID = (int)advancedUserDataReader[0];
                    string advanceUserName = $"{(string)advancedUserDataReader[1]} {(string)advancedUserDataReader[2]}";

                    advancedUsers.Add(new AdvancedUser(advanceUserID, advanceUserName));
                }
            }

            return advancedUsers;
        }

        /// <summary>
        /// Item subtype with no members of its own, used only to type the entries this test
        /// returns.
        /// </summary>
        private class AdvancedUser : Item
        {
            public AdvancedUser(int id, string name) : base(id, name) { }
        }
    }
}
