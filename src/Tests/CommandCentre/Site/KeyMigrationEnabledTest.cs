/*
 * Reports whether MIFARE site key migration is in progress and grades how long it has been
 * running. DoTestAsync reads the migration state, expiry and all-readers flag from SingleValues.
 * Only when the state is InProgress does it go further: it looks up the ID of the FTItem with
 * TypeID 4 and HomeServerID 0, then finds the latest event for that item whose details record a
 * change into "In Progress". The start time and the expiry decide whether the Info result is
 * raised to Low or High. Each DatabaseHelper call pairs a query with one of the reader callbacks
 * below, which turns the rows into the awaited value.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Results;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Common;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    [TestID("E4904DE4-2044-488A-8564-FA60CD39D6F3")]
    internal class KeyMigrationEnabledTest : Test
    {
        public KeyMigrationEnabledTest(ITestParams testParams)
            : base(testParams)
        {

        }

        protected override Category GetCategory() => Category.Configuration;

        protected override string GetDescription()
        {
            return "Checks if key migration is in progress. If yes, the test is flagged with " +
                "Info Severity. This is raised to High Severity if the expiry date is more than 6 months in the future, or the start date was more than 6 months ago. " +
                "If the expiry date is more than 6 months in the future or the start date was more than six months ago and they have specific readers specified then this is raised as a low severity.";
        }

        /// <summary>
        /// These are the outcomes DoTestAsync can produce: None when migration is not in progress,
        /// Info by default, and Low or High once the time threshold is met.
        /// </summary>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity> { Severity.None, Severity.Info, Severity.Low, Severity.High };

        public override TestRunnability GetRunnability()
        {
            var baseRunnability = base.GetRunnability();

            // Only a Runnable base verdict is narrowed, so any other base verdict passes through
            // unchanged; for example, release 820 with a runnable base gives VersionNotSupported.
            if (baseRunnability == TestRunnability.Runnable && TestParams.Version.Release < 830)
            {
                return TestRunnability.VersionNotSupported;
            }

            return baseRunnability;
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            int flaggedItemCount = 0;
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // The callback reads one row and returns its values by position: Item1 is the state,
            // Item2 the local expiry and Item3 the all-readers flag.
            var keyState = await DatabaseHelper.ExecuteQueryAndProcess("Select MifareSiteKeyMigrationState, MifareSiteKeyMigrationExpiry, MifareSiteKeyMigrationUseAllReaders From SingleValues", ProcessKeyMigrationStateAndExpiry);
            var state = keyState.Item1;
            var expiry = keyState.Item2;
            var useAllReaders = keyState.Item3;

            // Any other state, Paused or Stopped included, leaves severity None, the count at zero
            // and details empty.
            if (state == MifareSiteKeyMigrationState.InProgress)
            {
                severity = Severity.Info;
                flaggedItemCount = 1;
                recommendations.Add("Ensure key migration is stopped when sufficient cards have been rolled.");
                details.Add("Key migration use all readers", useAllReaders);

                // ProcessElmoID reads only the first row, and the ID it returns is spliced into
                // the event query below.
                var elmoID = await DatabaseHelper.ExecuteQueryAndProcess("select ID from FTItem where TypeID = 4 and HomeServerID = 0", ProcessElmoID);

                // The text is the closing quote of the previous state, the word "to" and the
                // quoted target state, so any transition into In Progress matches, whatever state
                // it left.
                var toFrom = "\" to \"In Progress\"";
                // Sorting by OccurrenceTime descending and taking top(1) dates the migration from
                // its latest move into In Progress, for example a restart after a pause.
                var timeStamp = await DatabaseHelper.ExecuteQueryAndProcess($@"select top(1) OccurrenceTime from Event e join RelatedItems r on e.ID = r.EventID
                      where e.EventType = 15005 and e.HomeServerID = 0 and r.RelationCode = 15 and r.FTItemID = {elmoID} " +
                        $" and e.Details like N'%{toFrom}%' order by e.OccurrenceTime desc", ProcessEventDate);

                // MinValue is what ProcessEventDate returns when no matching event exists.
                if (timeStamp == DateTime.MinValue)
                {
                    details.Add("Key migration started a long time ago", true);
                }
                else
                {
                    details.Add("Key migration started", timeStamp);
                }
                
                details.Add("Key migration expires", expiry);

                // Raised when the expiry is 6 months or more ahead, or the start 6 months or more
                // ago; with no start event, MinValue counts as long ago and forces the raise.
                if (expiry.PassedTimeInMonths(DateTime.Now) >= 6 || DateTime.Now.PassedTimeInMonths(timeStamp) >= 6)
                {
                    // With specific readers configured the raise stops at Low; only a migration
                    // that uses all readers reaches High.
                    severity = useAllReaders ? Severity.High : Severity.Low;
                }
            }

            // The summary entry is added whatever the state, so every run reports this boolean,
            // even when nothing is flagged.
            summary.Add("Key migration in progress", state == MifareSiteKeyMigrationState.InProgress);

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        private async Task<Tuple<MifareSiteKeyMigrationState, DateTime, bool>> ProcessKeyMigrationStateAndExpiry(SqlDataReader dbReader)
        {
            await dbReader.ReadAsync();
            // The raw column value is cast directly to the enum, so the stored number maps
            // straight onto the enum's underlying values.
            var migrationState = (MifareSiteKeyMigrationState)dbReader[0];
            // A null expiry becomes MaxValue, so the migration never ends and the expiry check
            // always raises.
            var expiry = dbReader.IsDBNull(1) ? DateTime.MaxValue : ((DateTime)dbReader[1]).ToLocalTime();
            var useAllReaders = (bool)dbReader[2];
            return Tuple.Create(migrationState, expiry, useAllReaders);
        }

        private async Task<int> ProcessElmoID(SqlDataReader dbReader)
        {
            await dbReader.ReadAsync();
            return (int)dbReader[0];
        }

        /// <summary>
        /// When the query returns no rows, HasRows is false, nothing is read and the result stays
        /// MinValue.
        /// </summary>
        private async Task<DateTime> ProcessEventDate(SqlDataReader dbReader)
        {
            var result = DateTime.MinValue;
            if (dbReader.HasRows)
            {
                await dbReader.ReadAsync();
                // SqlDataReader yields an Unspecified kind, which ToLocalTime treats as UTC. The
                // converted time is then compared against DateTime.Now.
                result = ((DateTime)dbReader[0]).ToLocalTime();
            }

            return result;
        }
    }
}
