/*
 * Reports doors that the shared NoAlarmZoneForAllEventsTest logic finds without 'Alarm Zone for
 * All Events'. This subclass supplies the candidate items through GetItemsToIncludeQuery.
 * DoTestAsync runs the base GetQuery through DatabaseHelper.ExecuteQueryAndProcess with
 * ProcessItems(reader, false) and builds the TestResult from the returned collection. A non-empty
 * collection gives Medium severity.
 */
using System.Collections.Generic;

using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using NLog;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.AlarmZone
{
    [TestID("BDCAD2B0-2C1D-4B4D-AF74-6565D992235B")]
    internal class DoorWithNoAlarmZoneForAllEventsTest : NoAlarmZoneForAllEventsTest
    {
        public DoorWithNoAlarmZoneForAllEventsTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for Doors that don't have 'Alarm Zone for all Events' set. If any are found, the test is flagged with Medium Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Medium };
        }

        /// <summary>
        /// Every row of Door is a candidate. Unlike the hardware variant, this fragment applies no
        /// DeletionTime or HomeServerID filter.
        /// </summary>
        protected override string GetItemsToIncludeQuery()
        {
            return $@"SELECT d.FTItemID FROM Door d";
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            ICollection<string> recommendations = new List<string>();

            // The hardware variant passes true here; this flag is the only difference in how the
            // two subclasses call ProcessItems.
            var itemsWithMissingAlarmZone = await DatabaseHelper.ExecuteQueryAndProcess(
                GetQuery(),
                async reader => await ProcessItems(reader, false));
            var numberOfDevicesWithMissingAlarmZone = itemsWithMissingAlarmZone.Count;

            // Severity and the recommendation depend only on the count: an empty collection keeps
            // None and an empty recommendation list.
            if (numberOfDevicesWithMissingAlarmZone > 0)
            {
                severity = Severity.Medium;
                recommendations.Add("Ensure that 'Alarm Zone for All Events' is configured for Doors.");
            }

            summary.Add("Number of Doors with no 'Alarm Zone for All Events'", itemsWithMissingAlarmZone.Count);
            details.Add("Doors with no 'Alarm Zone for All Events'", itemsWithMissingAlarmZone);

            return new TestResult(numberOfDevicesWithMissingAlarmZone, severity, recommendations, summary, details);
        }
    }
}
