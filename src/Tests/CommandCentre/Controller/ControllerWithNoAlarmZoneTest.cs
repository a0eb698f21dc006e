/*
 * Flags Controllers that have no alarm zone set for all events, at Medium severity. DoTestAsync
 * checks that SiteItem.AlarmZoneID exists, runs one query, and hands its reader to
 * ControllersWithNoAlarmZone, which turns the rows into a list of names. The list length becomes
 * the flagged count. A non-empty list also sets the severity, adds one recommendation and stores
 * the names in details. The summary count is written even when it is zero.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller
{
    /// <summary>
    /// Determines whether Controllers are configured for an Alarm Zone
    /// </summary>
    [TestID("46223274-4DC2-435E-A81A-F64DBC4AF912")]
    class ControllerWithNoAlarmZoneTest : Test
    {
        /// <summary>
        /// Constructor with injected test parameters
        /// </summary>
        /// <param name="testParams">The test parameters</param>
        public ControllerWithNoAlarmZoneTest(ITestParams testParams)
            : base(testParams)
        {
        }

        /// <inheritdoc/>
        protected override Category GetCategory()
            => Category.Configuration;

        /// <inheritdoc/>
        public override string GetTestName()
            => "Controller with no Alarm Zone for All Events";

        /// <inheritdoc/>
        protected override string GetDescription()
            => "Checks for Controllers that don't have 'Alarm Zone for all Events' set. If any are found, the test is flagged with Medium Severity.";

        /// <inheritdoc/>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
            => new List<Severity>()
            {
                Severity.None,
                Severity.Medium
            };

        /// <inheritdoc/>
        protected override async Task<TestResult> DoTestAsync()
        {
            int flaggedItemCount = 0;
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // The query names SiteItem.AlarmZoneID, so on a database without that column the query
            // is skipped and the result stays at zero flagged items with Severity.None.
            if (await DatabaseHelper.IsValidColumn("SiteItem", "AlarmZoneID"))
            {
                // Returns the name of each non-deleted item that has a Bert row and appears in
                // SiteItem with a null AlarmZoneID; each returned row is one list entry and counts
                // once toward the flagged total.
                var result = await DatabaseHelper.ExecuteQueryAndProcess(@"SELECT FTItem.Name FROM Bert
                    INNER JOIN FTItem ON FTItem.ID = Bert.FTItemID
                    WHERE FTItem.ID IN (SELECT FTItemID FROM SiteItem WHERE SiteItem.AlarmZoneID IS NULL) AND FTItem.DeletionTime IS NULL",
                    ControllersWithNoAlarmZone, true);

                if (result.Count != 0)
                {
                    // Medium is the only flagged severity in GetPossibleSeverities, so one match
                    // or many gives the same severity.
                    severity = Severity.Medium;
                    recommendations.Add("Ensure that 'Alarm Zone for All Events' is configured for Controllers.");
                    flaggedItemCount = result.Count;
                    details.Add("Controllers with no 'Alarm Zone for All Events'", result);
                }
            }

            summary.Add("Number of Controllers with no 'Alarm Zone for All Events'", flaggedItemCount);
            return new(flaggedItemCount, severity, recommendations, summary, details);
        }

        private async Task<List<string>> ControllersWithNoAlarmZone(SqlDataReader resultsDataReader)
        {
            var controllers = new List<string>();
            // Reads the first column of each row as a string, in query order; with no rows it
            // returns an empty list, which leaves the test unflagged.
            if (resultsDataReader.HasRows)
            {
                while (await resultsDataReader.ReadAsync())
                {
                    var controller = (string)(resultsDataReader[0]);
                    controllers.Add(controller);
                }
            }
            return controllers;
        }
    }
}
