/*
 * Lists local, undeleted workstations that have no workstation certificate. Routing workstations
 * are left out, as is the workstation whose host name matches the machine running this check.
 * DoTestAsync builds the query and hands the reader to GetWorkstationItems. A non-empty list
 * becomes a Medium result with a recommendation and the workstation details, and the count always
 * goes to the summary.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Workstation
{
    /// <summary>
    /// Checks the workstation certificate.
    /// </summary>
    [TestID("93A09CD1-E852-4FBF-A487-637AA4B31D2E")]
    class WorkstationCertificateTest : Test
    {
        public WorkstationCertificateTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.ServerSettings;
        }

        protected override string GetDescription()
        {
            return "Checks for workstations without a certificate. If any are found, the test is flagged with Medium Severity.";
        }

        public override TestRunnability GetRunnability()
        {
            var runnability = base.GetRunnability();
            // Only an otherwise runnable test is downgraded: on releases below 820 it reports
            // VersionNotSupported, and any other base result is returned as is.
            if ((runnability == TestRunnability.Runnable) && (TestParams.Version.Release < 820))
            {
                return TestRunnability.VersionNotSupported;
            }

            return runnability;
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Medium };
        }

        protected async override Task<TestResult> DoTestAsync()
        {
            int flaggedItemCount = 0;
            Severity severity = Severity.None;
            var recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();


            // Doubling single quotes keeps a machine name that contains an apostrophe inside the
            // SQL string literal it is concatenated into. For example, A'B becomes A''B.
            var machineName = System.Environment.MachineName.Replace("'", "''");
            // See bug 50722 for why we're excluding the client host workstation.
            string query = @"
SELECT 
    ws.FTItemID, ft.Name
FROM 
    Workstation ws
    INNER JOIN SoftwareProcess wsHost ON wsHost.FTItemID = ws.FTItemID
    INNER JOIN FTItem ft ON ft.ID = ws.FTItemID
    LEFT JOIN WorkstationRoutingWorkstation wrw ON wrw.WorkstationID = ws.FTItemID
WHERE 
    ws.WorkstationCertificate IS NULL --manually created FTItem
    AND wrw.WorkstationID IS NULL --is not a routing server
    AND ft.DeletionTime IS NULL 
    AND ft.HomeServerID = 0 
    AND wsHost.HostName NOT LIKE '" + machineName + @"'
ORDER BY 
    ft.Name";

            // GetWorkstationItems reads this query's rows, so the list comes back in name order
            // because of ORDER BY ft.Name.
            IReadOnlyList<WorkstationItem> flaggedWorkstations = await DatabaseHelper.ExecuteQueryAndProcess(query, GetWorkstationItems);

            if (flaggedWorkstations.Any())
            {
                severity = Severity.Medium;
                recommendations.Add("Run the certificate utility and log into the workstation.");

                // With no rows, flaggedItemCount stays 0, severity stays None and details stays
                // empty.
                flaggedItemCount = flaggedWorkstations.Count;
                details.Add("Workstations without certificates", flaggedWorkstations);
            }

            summary.Add("Number Workstations without certificates", flaggedWorkstations.Count);

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        private async Task<IReadOnlyList<WorkstationItem>> GetWorkstationItems(SqlDataReader workstationReader)
        {
            var workstationItems = new List<WorkstationItem>();
            if (workstationReader.HasRows)
            {
                // Columns are read by position, so the casts must match FTItemID then Name in the
                // SELECT list.
                while (await workstationReader.ReadAsync())
                {
                    var ID = (int)workstationReader[0];
                    var Name = (string)workstationReader[1];
                    workstationItems.Add(new WorkstationItem(ID, Name));
                }
            }

            return workstationItems;
        }

        /// <summary>
        /// Adds nothing to Item and serves as the element type of the details list.
        /// </summary>
        private class WorkstationItem : Item
        {
            public WorkstationItem(int id, string name) : base(id, name)
            {
            }
        }
    }
}
