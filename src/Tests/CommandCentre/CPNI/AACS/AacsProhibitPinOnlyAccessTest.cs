/*
 * Flags configuration that can let cardholders in with a code alone. It checks access zone
 * schedules that use either 'Code or Card' state, and access zones whose locked or unlocked access
 * mode is 'Code or Card'. DoTestAsync starts both queries through
 * DatabaseHelper.ExecuteQueryAndProcess, waits for both, and reads each reader into a nested item
 * class whose ToString builds the detail text. Each kind of hit adds its own recommendation and
 * raises severity to High. The result count is the sum of both row lists.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;

using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.AACS
{
    /// <summary>
    /// Ensure Zalmelin ACMS Cardholder presentation requires Card / PIN accesss
    /// </summary>
    [TestID("1EC97202-91C7-4A91-828B-909FA310D765")]
    class AacsProhibitPinOnlyAccessTest : AacsTestBase
    {
        public AacsProhibitPinOnlyAccessTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <summary>
        /// These three constants feed both the SQL filters and the ToString labels, so the queries
        /// and the report text use the same values. Schedule states are read as int and access
        /// modes as byte, which matches the casts in the two reader methods.
        /// </summary>
        const int codeOrCardNoPin = 6;
        const int codeOrCardWithPin = 7;
        const byte codeOrCard = 3;
        /// <summary>
        /// One schedule row paired with one matched state. ToString writes "No " only when State
        /// equals codeOrCardNoPin, so a row with codeOrCardWithPin prints "Code or Card - PIN".
        /// </summary>
        class AccessZoneSchedule : Item
        {
            public AccessZoneSchedule(int id, string name, int state) : base(id, name)
            {
                State = state;
            }

            public int State { get; }

            public override string ToString()
            {
                return $"Schedule Id: {Id},   Schedule Name: {Name},   Contains State: Code or Card - {(State == codeOrCardNoPin ? "No " : "")}PIN";
            }

        }

        /// <summary>
        /// Mode1 holds LockedAccessMode and Mode2 holds UnlockedAccessMode, following the column
        /// order of the zone query. ToString adds one segment for each mode equal to codeOrCard. A
        /// zone with both modes set therefore shows both segments, and the query's OR filter
        /// guarantees at least one.
        /// </summary>
        class  AccessZoneAccessModes
        {
            public AccessZoneAccessModes(string name, byte mode1 , byte mode2)
            {
                Name = name;
                Mode1 = mode1;
                Mode2 = mode2;
            }

            public string Name { get; }

            public byte Mode1 { get; }
            public byte Mode2 { get; }

            public override string ToString()
            {
                var recommendation = new StringBuilder("Access Zone Name: " + Name);
                if (Mode1 == codeOrCard)
                {
                    recommendation.Append(",  Mode 1 Access Mode: 'Code or Card'");
                }
                if (Mode2 == codeOrCard)
                {
                    recommendation.Append(",  Mode 2 Access Mode: 'Code or Card'");
                }
                return recommendation.ToString();
            }

        }
        public override string GetTestName()
        {
            return GetPrefixedTestName("Check Cardholder Access Mode");
        }
        protected override string GetDescription()
        {
            return @"Check that Access Mode is not set to 'Code or Card' as this will allow access using Code only
•  Access Zone > Access Mode > Cardholder Overrides > Access mode
•  Access Zone Schedule > Times > State/Action";
        }

        protected override Category GetCategory() => Category.Configuration;

        protected override async Task<TestResult> DoTestAsync()
        {
            // DISTINCT applies to the ID, Name and State together. A schedule that uses both
            // states therefore comes back as two rows.
            string accessZoneScheduleQuery = $@"SELECT DISTINCT fi.ID, fi.Name, se.State 
                                                                                     FROM FTItem fi
                                                                                     JOIN ScheduleEntry se ON se.ScheduleID = fi.ID
                                                                                   WHERE fi.DeletionTime IS NULL AND fi.HomeServerID = 0
                                                                                                                 AND fi.typeid = 130 
                                                                                                                 AND se.State in ({codeOrCardNoPin}, {codeOrCardWithPin})";

            // The task is stored rather than awaited, so the zone query can be issued before the
            // schedule rows are read.
            var accessZoneSchedulesTask = DatabaseHelper.ExecuteQueryAndProcess(accessZoneScheduleQuery, GenerateResultsSchedule);
            
            string accessZoneQuery =$@"SELECT Name, LockedAccessMode, UnlockedAccessMode 
                                                                                       FROM AccessZone
                                                                                       JOIN FTItem on FTItemID = ID
                                                                                     WHERE FTItem.DeletionTime IS NULL AND FTItem.HomeServerID = 0
                                                                                                                 AND (LockedAccessMode = {codeOrCard} or UnlockedAccessMode = {codeOrCard})";
            var accessZoneAccessModesTask = DatabaseHelper.ExecuteQueryAndProcess(accessZoneQuery, GenerateResultsAccessZone);

            // Task.WhenAll rethrows if either query fails. The two awaits that follow only collect
            // results from tasks that have already completed.
            await Task.WhenAll(accessZoneSchedulesTask, accessZoneAccessModesTask);
            var accessZoneSchedules = await accessZoneSchedulesTask;
            var accessZonesAccessMode = await accessZoneAccessModesTask;
           

            var severity = Severity.None;
            var recommendations = new List<string>();
            var summary = new Dictionary<string, object>();
            var details = new Dictionary<string, object>();


            // Schedules and zones are checked independently. Either one alone sets severity to
            // High and adds its own recommendation, so both can appear.
            if (accessZoneSchedules.Any())
            {
                severity = Severity.High;
                recommendations.Add("Change Access Zone Schedule to not use Code or Card");
            }

            // Grouping by Id counts each schedule once. A schedule with both states gives 1 here
            // but two detail lines.
            summary.Add("Number of Schedules with the State 'Code or Card - No PIN' or 'Code or Card - PIN' set:",
                accessZoneSchedules.GroupBy(az => az.Id).Count());
            // Select returns a deferred sequence, which is stored in details as is; each string is
            // built only when the sequence is enumerated.
            details.Add("Schedules with 'Code or Card - No PIN' or 'Code or Card - PIN' set:",
                accessZoneSchedules.Select(az => az.ToString()));



            if (accessZonesAccessMode.Any())
            {
                severity = Severity.High;
                recommendations.Add("Change Access Zone's Access Modes to not use Code or Card");
            }
            summary.Add("Number of Access Zones with Access Mode set to 'Code or Card'set:", accessZonesAccessMode.Count());
            details.Add("Access Zones with 'Code or Card' set:",
                accessZonesAccessMode.Select(az => az.ToString()));

            // The count is the sum of raw rows, not distinct schedules. One schedule with both
            // states plus one zone gives 2 + 1 = 3.
            return new TestResult(accessZoneSchedules.Count + accessZonesAccessMode.Count ,
                severity, recommendations, summary, details);
        }

        /// <summary>
        /// Reads rows by column position: ID, name, state. When the reader has no rows, the list
        /// comes back empty. A null name makes the string cast throw.
        /// </summary>
        private async Task<List<AccessZoneSchedule>> GenerateResultsSchedule(System.Data.SqlClient.SqlDataReader dataReader)
        {
            var accessZoneSchedules = new List<AccessZoneSchedule>();
            if (dataReader.HasRows)
            {
                while (await dataReader.ReadAsync())
                {
                    var Id = (int)dataReader[0];
                    var Name = (string)dataReader[1];
                    var state = (int)dataReader[2];

                    var accessZoneSchedule = new AccessZoneSchedule(Id, Name, state);

                    accessZoneSchedules.Add(accessZoneSchedule);
                }
            }
            return accessZoneSchedules;
        }

        /// <summary>
        /// The byte casts need the two mode columns to come back as tinyint values. A different
        /// integer type or a null makes the cast throw.
        /// </summary>
        private async Task<List<AccessZoneAccessModes>> GenerateResultsAccessZone(System.Data.SqlClient.SqlDataReader dataReader)
        {
            var accessZones = new List<AccessZoneAccessModes>();
            if (dataReader.HasRows)
            {
                while (await dataReader.ReadAsync())
                {
                    var name = (string)dataReader[0];
                    var mode1 = (byte)dataReader[1];
                    var mode2 = (byte)dataReader[2];

                    var accessZone = new AccessZoneAccessModes(name, mode1, mode2);

                    accessZones.Add(accessZone);
                }
            }
            return accessZones;
        }
    }
}
