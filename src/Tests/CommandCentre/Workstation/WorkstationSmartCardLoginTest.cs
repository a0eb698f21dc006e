/*
 * Finds workstations whose logon scheme value has the bit with value 4 clear, and rates them High.
 * DoTestAsync hands one query to DatabaseHelper.ExecuteQueryAndProcess and returns that task
 * directly. GenerateResults reads the rows and builds the whole TestResult, so no further work
 * follows the query.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Workstation
{
    [TestID("983C5AD9-B194-42E0-856F-799EEE0402B4")]
    internal class WorkstationSmartCardLoginTest : Test
    {
        public WorkstationSmartCardLoginTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.ExtendedUnknown;
        }

        protected override string GetDescription()
        {
            return "Checks for Workstations with Smart Card login enabled and passwords disabled. If any such Workstations are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>
            {
                Severity.None,
                Severity.High
            };
        }

        protected override Task<TestResult> DoTestAsync()
        {
            // The SQL already keeps only non-deleted workstations with HomeServerID 0 and
            // LogonSchemes greater than 1, so the values 0 and 1 never reach the bit test below.
            return DatabaseHelper.ExecuteQueryAndProcess<TestResult>(@"SELECT ft.ID, ft.Name, ws.LogonSchemes, ws.CardWarningTime, ws.CardRemovalTime
									                                FROM Workstation ws
									                                INNER JOIN FTItem ft on ft.ID = ws.FTItemID
									                                WHERE logonSchemes > 1 AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
									                                ORDER BY ft.Name", GenerateResults, true);
        }

        /// <summary>
        /// Consumes the reader fully and builds the complete result from it. An empty result set
        /// gives a flagged count of 0, Severity.None and an empty list in the details.
        /// </summary>
        private async Task<TestResult> GenerateResults(SqlDataReader workstationDataReader)
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            ICollection<Workstation> noPasswordSmartLoginWorkstations = new List<Workstation>();

            // Check all Workstations
            if (workstationDataReader.HasRows)
            {
                while (await workstationDataReader.ReadAsync())
                {
                    int workstationID = (int)workstationDataReader[0];
                    string workstationName = (string)workstationDataReader[1];
                    // LogonSchemes is read as int, so a NULL would make the cast throw. Of the
                    // rows that pass the SQL filter, values 2 and 3 have the 4 bit clear and are
                    // flagged, while 4, 6 or 7 have it set and are skipped.
                    int logonSchemes = (int)workstationDataReader[2];

                    // A workstation is vulnerable if it has the SmartCard only login scheme enabled but password login scheme is not enabled
                    if ((logonSchemes & 4) == 0)
                    {
                        noPasswordSmartLoginWorkstations.Add(new Workstation(workstationID, workstationName));
                    }
                }
            }

            // Check Workstations with Smart Card login that do not have a password
            if (noPasswordSmartLoginWorkstations.Any())
            {
                severity = Severity.High;
                recommendations.Add("If Smart Card Logon is enabled, ensure that passwords are mandatory.");
            }

            // Each listed workstation is one flagged item, and the summary repeats that count
            // beside the list placed in the details.
            int flaggedItemCount = noPasswordSmartLoginWorkstations.Count;
            summary.Add("Number of Smart Login Workstations without a password", noPasswordSmartLoginWorkstations.Count);
            details.Add("Smart Login Workstations without a password", noPasswordSmartLoginWorkstations);
            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Item subtype that adds only a constructor passing the ID and name to Item.
        /// </summary>
        private class Workstation : Item
        {
            public Workstation(int id, string name) : base(id, name) { }
        }
    }
}
