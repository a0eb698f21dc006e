/*
 * Decides whether automatic logoff keeps administrator and non-administrator operators from
 * staying logged on past the limits set in the base class. DoTestAsync first queries the local
 * operator groups whose logoff is unset or above the limit for their kind, and GetOperatorGroups
 * turns those rows into OperatorGroupAutoLogoff objects. It then queries the workstations and
 * hands their rows, along with the group list, to GenerateFinalResults. That method uses
 * IncludeOperatorGroup to attach the failing groups to each workstation. The admin and non-admin
 * counts, summaries and Report lines are then built from the workstations it returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS
{
    [TestID("584C8FF2-E66D-4952-B0CD-A8AE0CE42732")]
    class CapssWorkstationAutoLogoffTest : CapssTestBase
    {
        /// <summary>
        /// Stands for an operator group with no automatic logoff; the first query puts it in place
        /// of a NULL AutoLogoff, and Report prints it as "Disabled".
        /// </summary>
        private const int OperatorGroupAutoLogoffDisabled = -1;
        /// <summary>
        /// Stands for a workstation whose automatic logoff is turned off; IncludeOperatorGroup
        /// treats it as breaking both limits, and Report prints it as "Disabled".
        /// </summary>
        private const int WorkstationGroupAutoLogoffDisabled = 0;

        public CapssWorkstationAutoLogoffTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <summary>
        /// Runs for every profile the base accepts and also whenever any AACS profile is running.
        /// </summary>
        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
        {
            return base.ContainsProfile(runningProfiles) || ContainsAnyAacsProfile(runningProfiles);
        }

        public override string GetTestProfiles => GetCappsAndAacsProfile;

        protected override string GetDescription()
        {
            return
                "The workstation's automatic logoff overrides the automatic logoff in the server properties.  When configured, the lower of the operator group automatic logoff and workstation automatic logoff is the value used.";
        }

        protected override Category GetCategory()
        {
            return Category.Users;
        }

        public override string GetTestName()
        {
            return GetPrefixedTestName("Workstation automatic logoff");
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // Non-admin groups only count when a class 2/3 profile runs; admin groups count under
            // every profile this test runs for.
            var hasCapssOrAacsClass2and3 = RunningProfiles.Any(p => p.HasCapssOrAacsClass2_3());
            
            //this will return the operator groups with the misconfigured auto logoffs
            var misConfiguredOperatorGroups = await DatabaseHelper.ExecuteQueryAndProcess(
                $@"DECLARE @adminMaxLogoffTime int = {CapssAdminLogoffTimeout}
                                       DECLARE @nonAdminMaxLogoffTime int = {CapssNonAdminLogoffTimeout};

                                        WITH cteOperatorGroups (GroupID, GroupName, AutoLogoff, ContainsAdmin)
                                        AS ( SELECT OperatorClub.ftitemid, max(FTItem.Name), max(autologoff) AutoLogoff, 
	                                        max(case 
	                                              when privilegeFtitem.GlobalID in ({string.Join(",", AdminPrivileges)}) then 1
	                                              ELSE 0
	                                            END) as ContainsAdmin
	                                         FROM OperatorClub
	                                         JOIN FTItem ON ID = OperatorClub.FTItemID 
					                                        AND DeletionTime IS NULL
					                                        AND HomeServerID = 0
		                                        LEFT OUTER JOIN OperatorClubPrivilegePair ON OperatorClub.FTItemID = OperatorClubPrivilegePair.OperatorClubID
		                                        LEFT OUTER JOIN FTItem privilegeFtitem ON privilegeFtitem.ID = PrivilegeID
		                                        GROUP BY Operatorclub.ftitemid )

                                        SELECT GroupID, GroupName, ISNULL(AutoLogoff, {OperatorGroupAutoLogoffDisabled}), ContainsAdmin FROM cteOperatorGroups
                                        WHERE AutoLogoff IS NULL
		                                      OR ( ContainsAdmin = 1 AND AutoLogoff > @adminMaxLogoffTime) 
		                                      OR ( ContainsAdmin = 0 AND AutoLogoff > @nonAdminMaxLogoffTime)",
                GetOperatorGroups, true);

            // The first query returns each undeleted group with HomeServerID 0 whose logoff is
            // unset or over the limit for its kind. A group counts as admin when any of its
            // privileges has a GlobalID in AdminPrivileges, which MAX of the 1/0 CASE collapses to
            // one flag.
            var misconfiguredAdminWorkstationCount = 0;
            var misconfiguredNonAdminWorkstationCount = 0;
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            

            // The second query is skipped when no group fails, or when only non-admin groups fail
            // and no class 2/3 profile runs, because none of them could be reported.
            if (misConfiguredOperatorGroups.Count == 0 ||
                (!hasCapssOrAacsClass2and3 && !misConfiguredOperatorGroups.Any(og => og.IsAdmin)))
            {
                return new TestResult(misconfiguredAdminWorkstationCount + misconfiguredNonAdminWorkstationCount, severity,
                    recommendations,
                    summary, details);
            }

            //get workstations with misconfigured operator groups and/or workstation itself has a misconfigured auto logoff
            var finalResults = await DatabaseHelper.ExecuteQueryAndProcess(
                @"DECLARE @workstationRestrictions int 
                                     SELECT @workstationRestrictions = EnableWorkstationRestrictions FROM OperatorSiteRestrictions
                                     
                                     SELECT WorkstationBase.FTItemID, workstationFtitem.Name, Workstation.autologoff, WorkstationBase.IsRestricted, ISNULL(WorkstationOperatorClubPair.OperatorClubID, -1)
                                     FROM Workstation
                                        JOIN WorkstationBase ON Workstation.FTItemID = WorkstationBase.FTItemID
                                        JOIN FTItem workstationFtitem ON Workstation.FTItemID = workstationFtitem.ID 
                                        LEFT OUTER JOIN WorkstationOperatorClubPair ON WorkstationID = Workstation.FTItemID
                                     WHERE workstationFtitem.DeletionTime IS NULL 
                                         AND workstationFtitem.HomeServerID = 0 
	                                     AND NOT (Workstation.AutoLogoff = 0 AND WorkstationBase.IsRestricted = 0)
                                         AND @workstationRestrictions <> 0 
                                     ORDER BY WorkstationBase.FTItemID",
                GenerateFinalResults, misConfiguredOperatorGroups, true);

            //number of workstations that have the misconfigured Admin or Non-Admin operator groups
            if (finalResults.Any())
            {
                // Admin findings are reported under any running profile, while non-admin findings
                // below are reported only for class 2/3 profiles.
                if (finalResults.Any(w => w.HasAdminOperatorGroup))
                {
                    severity = Severity.High;
                    recommendations.Add("Configure workstation/admin operator group to logoff within 15min");
                    // A workstation holding both admin and non-admin groups is counted once in
                    // each total, so the returned count can exceed the number of workstations.
                    misconfiguredAdminWorkstationCount = finalResults.Count(w => w.HasAdminOperatorGroup);
                    summary.Add(
                        $"Number of workstations with administrator operator groups that results in administrators not logging off within {CapssAdminLogoffTimeout} minutes.",
                        misconfiguredAdminWorkstationCount);
                    details.Add(
                        $"Workstations and administrator operator groups not enforcing the {CapssAdminLogoffTimeout} minute logoff",
                        finalResults.Where(w => w.HasAdminOperatorGroup).Select(ag => ag.Report(true)));
                }

                if (hasCapssOrAacsClass2and3)
                {
                    if (finalResults.Any(w => w.HasNonAdminOperatorGroup))
                    {
                        severity = Severity.High;
                        recommendations.Add("Configure workstation/non-admin operator group to logoff within 120min");
                        misconfiguredNonAdminWorkstationCount = finalResults.Count(w => w.HasNonAdminOperatorGroup);
                        summary.Add(
                            $"Number of workstations with non-administrator operator groups that results in non-administrators not logging off within {CapssNonAdminLogoffTimeout} minutes.",
                            misconfiguredNonAdminWorkstationCount);
                        details.Add(
                            $"Workstations and non-administrator operator groups not enforcing the {CapssNonAdminLogoffTimeout} minute logoff",
                            finalResults.Where(w => w.HasNonAdminOperatorGroup).Select(ag => ag.Report(false)));
                    }
                }
            }

            // The test's count is admin plus non-admin workstations; the severity stays None
            // unless one of the branches above set it to High.
            return new TestResult(misconfiguredAdminWorkstationCount + misconfiguredNonAdminWorkstationCount, severity, recommendations,
                summary, details);
        }

        //Map the misconfigured operator groups to each eligible workstation
        //Report on the workstation auto logoff and misconfigured, non-restricted and eligible operator groups automatic logoffs
        private async Task<IEnumerable<WorkstationAutoLogOff>> GenerateFinalResults(SqlDataReader dataReader,
            IEnumerable<OperatorGroupAutoLogoff> misConfiguredOperatorGroups)
        {
            // The rows are one per workstation and operator group pair, with -1 as the group ID
            // when a workstation has no pair. The query returns no rows at all when
            // EnableWorkstationRestrictions is 0. It also leaves out unrestricted workstations
            // whose logoff is 0.
            var workstations = new List<WorkstationAutoLogOff>();
            WorkstationAutoLogOff workstation = null;
            if (dataReader.HasRows)
            {
                while (await dataReader.ReadAsync())
                {
                    // These direct casts need non-null columns; only the group ID is guarded by
                    // ISNULL in the query.
                    var workstationId = (int)dataReader[0];
                    var workstationName = (string)dataReader[1];
                    var autoLogoff = (int)dataReader[2];
                    var isRestricted = (int)dataReader[3] != 0;
                    var operatorGroupId = (int)dataReader[4];
                    // A new workstation starts whenever the ID changes, so this depends on the
                    // query's ORDER BY keeping each workstation's rows together; otherwise one
                    // workstation would be split into several entries.
                    if (workstation?.Id != workstationId)
                    {
                        workstation = new WorkstationAutoLogOff(workstationId, workstationName, autoLogoff,
                            isRestricted);
                        workstations.Add(workstation);

                        // if the workstation is restricted, we are only interested in the operator group auto logoff
                        // otherwise do checks to see what workstation/operator group auto logoffs need to be reported
                        if (!workstation.IsRestricted)
                        {
                            // An unrestricted workstation is checked against every misconfigured
                            // group, and this happens once, on its first row.
                            workstation.OperatorGroups.AddRange(misConfiguredOperatorGroups.Where(og =>
                                IncludeOperatorGroup(og, workstation)));
                            workstation.HasAdminOperatorGroup =
                                workstation.OperatorGroups.Any(og => og.IsAdmin);
                            workstation.HasNonAdminOperatorGroup =
                                workstation.OperatorGroups.Any(og => !og.IsAdmin);
                            // Skips the paired-group lookup below, which only applies to
                            // restricted workstations.
                            continue;
                        }
                    }
                    else if (!workstation.IsRestricted)
                    {
                        // Later rows of an unrestricted workstation add nothing, because all
                        // groups were checked on its first row.
                        continue;
                    }

                    // A restricted workstation is checked only against its own paired groups, one
                    // per row. A pair whose group is not in the misconfigured list gives null and
                    // is ignored.
                    var operatorGroup = misConfiguredOperatorGroups.FirstOrDefault(og => og.Id == operatorGroupId);
                    // A pair is dropped when both the group and the workstation have logoff turned
                    // off, even though IncludeOperatorGroup alone would accept it.
                    if (operatorGroup != null &&
                        (operatorGroup.AutoLogoff != OperatorGroupAutoLogoffDisabled ||
                         workstation.AutoLogoff != WorkstationGroupAutoLogoffDisabled))
                    {
                        if (IncludeOperatorGroup(operatorGroup, workstation))
                        {
                            workstation.OperatorGroups.Add(operatorGroup);
                            // The OR keeps any flag already set by earlier rows of the same
                            // workstation.
                            workstation.HasAdminOperatorGroup |= operatorGroup.IsAdmin;
                            workstation.HasNonAdminOperatorGroup |= !operatorGroup.IsAdmin;
                        }
                    }
                }
            }

            // Workstations left without a failing group are dropped, so callers see only
            // workstations that break a limit.
            return workstations.Where(w => w.OperatorGroups.Any());
        }

        /// <summary>
        /// Example with an admin limit of 15 and a non-admin limit of 120: a workstation set to 30
        /// includes admin groups but not non-admin ones. A workstation set to 0 includes every
        /// group, and one set to 10 includes none.
        /// </summary>
        private bool IncludeOperatorGroup(OperatorGroupAutoLogoff invalidOperatorGroup,
            WorkstationAutoLogOff workstation)
        {
            return ((invalidOperatorGroup.IsAdmin && workstation.AutoLogoff > CapssAdminLogoffTimeout) ||
                    (!invalidOperatorGroup.IsAdmin && workstation.AutoLogoff > CapssNonAdminLogoffTimeout) ||
                    workstation.AutoLogoff == WorkstationGroupAutoLogoffDisabled);
        }

        /// <summary>
        /// Columns are read by position in the first query's order: ID, name, logoff (never NULL
        /// because of ISNULL) and the 1/0 admin flag.
        /// </summary>
        private async Task<List<OperatorGroupAutoLogoff>> GetOperatorGroups(SqlDataReader dataReader)
        {
            var operatorGroups = new List<OperatorGroupAutoLogoff>();
            if (dataReader.HasRows)
            {
                while (await dataReader.ReadAsync())
                {
                    var operatorGroupId = (int)dataReader[0];
                    var operatorGroupName = (string)dataReader[1];
                    var operatorGroupAutoLogoff = (int)dataReader[2];
                    var containsAdmin = (int)dataReader[3];
                    operatorGroups.Add(new OperatorGroupAutoLogoff(operatorGroupId, operatorGroupName,
                        operatorGroupAutoLogoff, containsAdmin));
                }
            }

            return operatorGroups;
        }

        class WorkstationAutoLogOff : Item
        {
            /// <summary>
            /// Filled by GenerateFinalResults with the failing groups that apply to this
            /// workstation; it may hold both admin and non-admin groups.
            /// </summary>
            public List<OperatorGroupAutoLogoff> OperatorGroups { get; set; } = new();

            public WorkstationAutoLogOff(int id, string name, int autoLogoff, bool isRestricted) : base(id, name)
            {
                AutoLogoff = autoLogoff;
                IsRestricted = isRestricted;
            }

            public int AutoLogoff { get; }
            public bool IsRestricted { get; }

            /// <summary>
            /// Set by GenerateFinalResults from OperatorGroups, and used by DoTestAsync to pick the
            /// admin and non-admin workstations.
            /// </summary>
            public bool HasAdminOperatorGroup { get; set; }
            public bool HasNonAdminOperatorGroup { get; set; }


            /// <summary>
            /// Gives one header line for the workstation, then one bullet per attached group of the
            /// requested kind, so the same workstation reads differently in the admin and non-admin
            /// details.
            /// </summary>
            public IEnumerable<string> Report(bool isAdmin)
            {
                List<string> result = new();
                result.Add(
                    $"{Name} - Auto Logoff: {(AutoLogoff == WorkstationGroupAutoLogoffDisabled ? "Disabled" : (object)AutoLogoff)}, Restricted Operator Group: {IsRestricted}");
                foreach (var og in OperatorGroups)
                {
                    if (og.IsAdmin == isAdmin)
                    {
                        result.Add(
                            $"• {og.Name} - Auto Logoff: {(og.AutoLogoff == OperatorGroupAutoLogoffDisabled ? "Disabled" : (object)og.AutoLogoff)}");
                    }
                }

                return result;
            }
        }

        class OperatorGroupAutoLogoff : OperatorGroup
        {
            public OperatorGroupAutoLogoff(int id, string name, int autoLogoff, int admin) : base(id, name)
            {
                AutoLogoff = autoLogoff;
                // Any value other than 1 counts as non-admin; the first query only produces 1 or
                // 0.
                IsAdmin = admin == 1;
            }

            public int AutoLogoff { get; }
            public bool IsAdmin { get; }
        }
    }
}
