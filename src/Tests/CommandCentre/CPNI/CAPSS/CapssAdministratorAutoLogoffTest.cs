/*
 * Checks how long operator groups may stay idle before automatic logoff and reports the groups
 * that exceed a limit. DoTestAsync runs one SQL query that returns only non-compliant groups. Each
 * returned row is tagged as admin or non-admin and carries the site default logoff, and
 * GenerateResults turns each row into an OperatorGroupAutoLogOff. Admin groups are judged against
 * CapssAdminLogoffTimeout and raise High severity on any profile. Non-admin groups are judged
 * against CapssNonAdminLogoffTimeout and count only when a running profile passes
 * HasCapssOrAacsClass2_3.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS
{
    [TestID("AE1FD61B-35EF-4EB1-BD3B-79400D2C9ABE")]
    class CapssAdministratorAutoLogoffTest : CapssTestBase
    {
        private const int Disabled = -1;

        public CapssAdministratorAutoLogoffTest(ITestParams testParams) : base(testParams)
        { }

        /// <summary>
        /// The test is selected when the base class matches a running profile or when any AACS
        /// profile is running, so it also runs where only AACS profiles are active.
        /// </summary>
        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
        {
            return base.ContainsProfile(runningProfiles) || ContainsAnyAacsProfile(runningProfiles);
        }

        /// <summary>
        /// Appends the AACS description so the listed profiles match the wider selection made by
        /// ContainsProfile.
        /// </summary>
        public override string GetTestProfiles => base.GetTestProfiles + " : " + Profile.AacsAll.Description();

        protected override string GetDescription()
        {
            return $@"Operators should be automatically logged off from the workstation after a set period of inactivity.";
        }
        protected override Category GetCategory()
        {
            return Category.Users;
        }

        public override string GetTestName()
        {
            return GetPrefixedTestName("Operator automatic logoff");
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // The query reads the site default from OperatorSiteRestrictions, and the CTE collects
            // each non-deleted group with HomeServerID 0 that holds any privilege whose GlobalID
            // is in AdminPrivileges. An admin group fails when its own timeout exceeds the admin
            // limit, or when it has none (-1) and the default exceeds that limit or equals -1.
            // With a limit of 15, own value 30 fails, 10 passes, and no value with default 20
            // fails. The UNION branch applies the same rule with the non-admin limit to groups
            // outside the CTE, so compliant admin groups never return as non-admin.
            var operatorGroups = await DatabaseHelper.ExecuteQueryAndProcess(
                             $@"DECLARE @adminMaxLogoffTime int = {CapssAdminLogoffTimeout}
                           DECLARE @nonAdminMaxLogoffTime int = {CapssNonAdminLogoffTimeout}
                           DECLARE @disabled int = {Disabled}
                           DECLARE @defaultLogoff int
                           SELECT @defaultLogoff = AutomaticLogoffTimeOut FROM OperatorSiteRestrictions;

                           WITH cteAdminOperatorGroups(OperatorGroupID, OperatorGroupName, AdminOperatorGroup, OperatorGroupAutoLogoff, DefaultLogoff)
	                           AS (SELECT DISTINCT ft.ID, ft.Name, 1, ISNULL(oc.AutoLogoff, -1), @defaultLogoff
		                        FROM OperatorClub oc
                                        JOIN FTItem ft ON oc.FTItemID = ft.ID
                                        JOIN OperatorClubPrivilegePair pp on oc.FTItemID = pp.OperatorClubID
                                        JOIN FTItem oft ON pp.PrivilegeID = oft.ID
					                WHERE ft.DeletionTime IS NULL AND
					                      ft.HomeServerID = 0 AND
						                  oft.GlobalID in ({string.Join(",", AdminPrivileges)}))
                           SELECT * FROM cteAdminOperatorGroups
                           WHERE OperatorGroupAutoLogoff > @adminMaxLogoffTime OR
	                            (OperatorGroupAutoLogoff = @disabled AND 
	                             (@defaultLogoff > @adminMaxLogoffTime OR @defaultLogoff = @disabled))
                           UNION 
                           SELECT ft.ID, ft.Name, 0,  ISNULL(oc.AutoLogoff, -1), @defaultLogoff
                           FROM OperatorClub oc
                           JOIN FTItem ft ON oc.FTItemID = ft.ID
                           WHERE ft.DeletionTime IS NULL AND
                                 ft.HomeServerID = 0 AND
                                 oc.FTItemID not in (SELECT OperatorGroupID FROM cteAdminOperatorGroups) AND 
						                                    (oc.AutoLogoff > @nonAdminMaxLogoffTime OR 
						                                    (oc.AutoLogoff is NULL AND 
						                                    (@defaultLogoff > @nonAdminMaxLogoffTime OR @defaultLogoff = @disabled)))",
                            GenerateResults,
                            true);

            // With no rows the result stays at severity None, count 0, and an empty summary and
            // details.
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            var nonCompliantGroupCount = 0;
            if (operatorGroups.Any())
            {

                // Admin failures raise High whatever the running profile; the count starts as the
                // number of admin rows.
                if (operatorGroups.Exists(og => og.AdminGroup))
                {
                    severity = Severity.High;
                    nonCompliantGroupCount = operatorGroups.Count(og => og.AdminGroup);
                    // Every row carries the same @defaultLogoff, so the first row gives the site
                    // default whichever branch produced it.
                    var defaultAutoLogoffTime = operatorGroups.First().DefaultLogoff;
                    details.Add("Server Properties operator default automatic logoff", operatorGroups.First().DefaultLogoff == Disabled ? "Disabled" : defaultAutoLogoffTime);
                    recommendations.Add($"Change admin operators to logoff within {CapssAdminLogoffTimeout} minutes inactivity");
                    summary.Add($"Number of administrator operator groups not configured to logoff after {CapssAdminLogoffTimeout} minutes or less", nonCompliantGroupCount);
                    details.Add($"Administrator operator groups not enforcing {CapssAdminLogoffTimeout} minute logoff",
                        operatorGroups.Where(og => og.AdminGroup).Select(ag => ag.ToString()));
                }

                // The query returns non-admin rows on every run, but they are counted and reported
                // only when a running profile passes HasCapssOrAacsClass2_3.
                if (RunningProfiles.Any(p => p.HasCapssOrAacsClass2_3()))
                {
                    if (operatorGroups.Exists(og => !og.AdminGroup))
                    {
                        severity = Severity.High;
                        // Here the count becomes all returned rows, admin and non-admin together;
                        // 2 failing admin groups and 3 failing non-admin groups give 5.
                        nonCompliantGroupCount = operatorGroups.Count;
                        // The admin branch may already have added this key, and Dictionary.Add
                        // throws on a duplicate key.
                        if (!details.ContainsKey("Server Properties operator default automatic logoff"))
                        {
                            var defaultAutoLogoffTime = operatorGroups.First().DefaultLogoff;
                            details.Add("Server Properties operator default automatic logoff", operatorGroups.First().DefaultLogoff == Disabled ? "Disabled" : defaultAutoLogoffTime);
                        }
                        recommendations.Add($"Change non-admin operators to logoff within {CapssNonAdminLogoffTimeout} minutes inactivity");
                        summary.Add($"Number of non-administrator operator groups not configured to logoff after {CapssNonAdminLogoffTimeout} minutes or less", operatorGroups.Count(og => !og.AdminGroup));
                        details.Add($"Non-administrator operator groups not enforcing {CapssNonAdminLogoffTimeout} minute logoff",
                            operatorGroups.Where(og => !og.AdminGroup).Select(ag => ag.ToString()));
                    }
                }
            }

            return new TestResult(nonCompliantGroupCount, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Reads columns by position in SELECT order: ID, name, admin flag 1 or 0, own logoff with
        /// NULL mapped to -1, and the site default.
        /// </summary>
        private async Task<List<OperatorGroupAutoLogOff>> GenerateResults(SqlDataReader dataReader)
        {
            var operatorGroups = new List<OperatorGroupAutoLogOff>();
            if (dataReader.HasRows)
            {
                while (await dataReader.ReadAsync())
                {
                    var id = (int)dataReader[0];
                    var name = (string)dataReader[1];
                    var adminGroup = (int)dataReader[2];
                    var autoLogoff = (int)dataReader[3];
                    var defaultLogoff = (int)dataReader[4];
                    
                    operatorGroups.Add(new OperatorGroupAutoLogOff(id, name, adminGroup, autoLogoff, defaultLogoff));
                }
            }

            return operatorGroups;
        }

        /// <summary>
        /// One non-compliant group row; ToString supplies the text listed in details.
        /// </summary>
        private class OperatorGroupAutoLogOff : OperatorGroup
        {
            public OperatorGroupAutoLogOff(int id, string name, int adminGroup, int autoLogoff, int defaultLogoff) : base(id, name)
            {
                // The SQL emits 1 for CTE rows and 0 for the UNION branch, so only 1 marks an
                // admin group.
                this.AdminGroup = adminGroup == 1;
                this.AutoLogoff = autoLogoff;
                this.DefaultLogoff = defaultLogoff;
            }

            public bool AdminGroup { get; }
            public int AutoLogoff { get; }
            public int DefaultLogoff { get; }

            public override string ToString()
            {
                // A group without its own value arrives as -1 and therefore shows as Disabled.
                return $"Operator Group Name: {Name},  Operator Group Auto Logoff: {(AutoLogoff == Disabled ?  "Disabled" : AutoLogoff)}";
            }
        }
    }
}
