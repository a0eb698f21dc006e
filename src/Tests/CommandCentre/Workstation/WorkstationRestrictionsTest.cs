/*
 * Reports Low severity when the server-wide workstation restriction setting is off, or when
 * workstations on other hosts are found without restrictions. DoTestAsync reads
 * EnableWorkstationRestrictions and picks one of two prebuilt SQL batches, depending on whether
 * RestClient has an FTItemID column. It then maps the returned rows into Workstation items through
 * GetUnrestrictedWorkstations. Both batches are built once, when the type is initialised, from the
 * local machine name, so workstations on the host running the check are left out.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Workstation
{
    [TestID("97793E5A-E7F1-44DC-9796-E0B919A10048")]
    internal class WorkstationRestrictionsTest : Test
    {
        /// <summary>
        /// Batch used when RestClient lacks FTItemID. It checks INFORMATION_SCHEMA for a
        /// WorkstationBase table: if the table exists, it lists non-deleted entries with
        /// IsRestricted = 0; otherwise it lists every non-deleted Workstation with no restriction
        /// filter. Both branches keep only HomeServerID 0 and drop hosts matching the local machine
        /// name. Each SELECT runs through EXEC, so it is compiled only when its branch runs. Each
        /// apostrophe in the machine name becomes four here; the outer literal turns those into two
        /// and the EXEC string into one, so O'X arrives as O'X.
        /// </summary>
        private static readonly string preRestQuery = $@"IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'WorkstationBase')
	                            EXEC('SELECT wsBase.FTItemID, ft.Name
                                    FROM WorkstationBase wsBase
                                    INNER JOIN SoftwareProcess wsHost on wsHost.FTItemID = wsBase.FTItemID
		                            INNER JOIN FTItem ft on ft.ID = wsBase.FTItemID
		                            WHERE wsBase.IsRestricted = 0 AND ft.DeletionTime IS NULL and ft.HomeServerID = 0 and wsHost.HostName not like ''{Environment.MachineName.Replace("'", "''''")}''
		                            ORDER BY ft.Name')
                                ELSE
		                            EXEC('SELECT ws.FTItemID, ft.Name
		                            FROM Workstation ws
                                    INNER JOIN SoftwareProcess wsHost on wsHost.FTItemID = ws.FTItemID
		                            INNER JOIN FTItem ft on ft.ID = ws.FTItemID
		                            WHERE ft.DeletionTime IS NULL and ft.HomeServerID = 0 and wsHost.HostName not like ''{Environment.MachineName.Replace("'", "''''")}''
		                            ORDER BY ft.Name')";

        /// <summary>
        /// Same as preRestQuery, except that both branches also exclude any workstation whose
        /// FTItemID appears in RestClient.
        /// </summary>
        private static readonly string postRestQuery = $@"IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'WorkstationBase')
	                            EXEC('SELECT wsBase.FTItemID, ft.Name
                                    FROM WorkstationBase wsBase
                                    INNER JOIN SoftwareProcess wsHost on wsHost.FTItemID = wsBase.FTItemID
		                            INNER JOIN FTItem ft on ft.ID = wsBase.FTItemID
		                            WHERE wsBase.IsRestricted = 0 AND ft.DeletionTime IS NULL and ft.HomeServerID = 0 and wsHost.HostName not like ''{Environment.MachineName.Replace("'", "''''")}'' and wsBase.FTItemID not in (select FTItemID from RestClient)
		                            ORDER BY ft.Name')
                                ELSE
		                            EXEC('SELECT ws.FTItemID, ft.Name
		                            FROM Workstation ws
                                    INNER JOIN SoftwareProcess wsHost on wsHost.FTItemID = ws.FTItemID
		                            INNER JOIN FTItem ft on ft.ID = ws.FTItemID
		                            WHERE ft.DeletionTime IS NULL and ft.HomeServerID = 0 and wsHost.HostName not like ''{Environment.MachineName.Replace("'", "''''")}'' and ws.FTItemID not in (select FTItemID from RestClient)
		                            ORDER BY ft.Name')";

        public WorkstationRestrictionsTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks whether the server has enabled workstation restrictions and looks for workstations or mobile clients that have no operator group restrictions. If the server has disabled workstation restrictions or there are workstations or mobile devices without group restrictions, the test is flagged with Low Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>
            {
                Severity.None,
                Severity.Low
            };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Check the server setting for workstation restrictions
            bool isRestrictionsEnabled = Convert.ToBoolean(await DatabaseHelper.ExecuteScalar("SELECT EnableWorkstationRestrictions FROM OperatorSiteRestrictions", true));

            // postRestQuery is chosen only when DatabaseHelper.IsValidColumn reports that
            // RestClient has an FTItemID column. Otherwise the query runs without the RestClient
            // exclusion.
            string query = await DatabaseHelper.IsValidColumn("RestClient", "FTItemID") ? postRestQuery : preRestQuery;

            // Get collection of workstations
            IReadOnlyList<Workstation> unrestrictedWorkstations = await DatabaseHelper.ExecuteQueryAndProcess<IReadOnlyList<Workstation>>(query, GetUnrestrictedWorkstations, true);

            // Check count of workstations without restrictions
            if (!isRestrictionsEnabled || unrestrictedWorkstations.Count != 0)
            {
                severity = Severity.Low;
                recommendations.Add("Review and apply workstation and operator group restrictions as appropriate.");
            }

            // With restrictions disabled, the whole server counts as one flagged item whatever the
            // list holds, so four unrestricted workstations still give a count of 1 while the
            // summary shows 4. With restrictions enabled, the count is the list size, and an empty
            // list leaves severity at None.
            int flaggedItemCount = isRestrictionsEnabled ? unrestrictedWorkstations.Count : 1;
            summary.Add("Workstation restrictions enabled by server", isRestrictionsEnabled);
            summary.Add("Number of unrestricted Workstations", unrestrictedWorkstations.Count);
            details.Add("Unrestricted Workstations", unrestrictedWorkstations);
            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Reader callback that turns each row into a Workstation, using column 0 as the ID and
        /// column 1 as the name. A NULL in either column makes the cast throw, and an empty result
        /// set gives an empty list.
        /// </summary>
        private async Task<IReadOnlyList<Workstation>> GetUnrestrictedWorkstations(SqlDataReader workstationDataReader)
        {
            List<Workstation> unrestrictedWorkstations = new List<Workstation>();

            if (workstationDataReader.HasRows)
            {
                while (await workstationDataReader.ReadAsync())
                {
                    int workstationID = (int)workstationDataReader[0];
                    string workstationName = (string)workstationDataReader[1];

                    unrestrictedWorkstations.Add(new Workstation(workstationID, workstationName));
                }
            }

            return unrestrictedWorkstations;
        }

        private class Workstation : Item
        {
            public Workstation(int id, string name) : base(id, name) { }
        }
    }
}
