/*
 * Flags a MIFARE site key migration that is paused, raising the result from Medium to High once
 * the pause is six months old. The state is read from SingleValues. Only for Paused does the test
 * find the FTItem with TypeID 4 and HomeServerID 0. It then rebuilds the localized event text for
 * the change from In Progress to Paused through CCNTResourceManager and searches that item's
 * events for the latest match. The matching event's time, or MinValue when none matches, is the
 * pause start that the six-month check uses.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Common;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    [TestID("D5637011-B96C-43E3-AE7D-9FE2B76EE0EC")]
    internal class KeyMigrationPausedTest : Test
    {
        public KeyMigrationPausedTest(ITestParams testParams)
            : base(testParams)
        {

        }

        protected override Category GetCategory() => Category.Configuration;

        protected override string GetDescription()
        {
            return "Checks if key migration is paused. If yes, the test is flagged with " +
                "Medium Severity. This is raised to High Severity if it has been paused for more than 6 months.";
        }

        /// <summary>
        /// These are the outcomes DoTestAsync can produce: None, Medium for any pause, and High for
        /// a long one.
        /// </summary>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity> { Severity.None, Severity.Medium, Severity.High };

        public override TestRunnability GetRunnability()
        {
            var baseRunnability = base.GetRunnability();

            // The version gate matches the in-progress test: releases below 830 are unsupported
            // only when the base would otherwise run the test.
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

            var state = await DatabaseHelper.ExecuteQueryAndProcess("Select MifareSiteKeyMigrationState From SingleValues", ProcessKeyMigrationState);

            // For In Progress and Stopped, nothing is flagged and details stay empty.
            if (state == MifareSiteKeyMigrationState.Paused)
            {
                severity = Severity.Medium;
                flaggedItemCount = 1;
                recommendations.Add("Resolve the issue and restart key migration, then ensure key migration is stopped when sufficient cards have been rolled.");

                var elmoID = await DatabaseHelper.ExecuteQueryAndProcess("select ID from FTItem where TypeID = 4 and HomeServerID = 0", ProcessElmoID);

                // The localized field name fills placeholder {0} of the from/to message.
                var elmoParamMigrationState = CCNTResourceManager.Instance.GetMessage(CcntMsgConst.FieldNameMifareSiteKeyMigrationState, true);
                // The order matters: index 0 becomes the from-state and index 1 the to-state. So
                // only a pause that came directly from In Progress is matched.
                var elmoStateIDs = new[] { CcntMsgConst.ElmoMigrationStateInProgress, CcntMsgConst.ElmoMigrationStatePaused };
                var elmoStateParams = elmoStateIDs.Select(x => CCNTResourceManager.Instance.GetMessage(x, true)).ToArray();

                // Builds the "{0} from {1} to {2}" text in the server's wording, which is then
                // used as a LIKE pattern against event details.
                var toFrom = CCNTResourceManager.Instance.GetMessage(CcntMsgConst.EventParamFromTo, true, new[] { elmoParamMigrationState, elmoStateParams[0], elmoStateParams[1] });
                // Single quotes in the localized text are doubled so they stay inside the N'...'
                // literal. If GetMessage returns null, nothing is inserted and the pattern becomes
                // %%, which matches any detail of the filtered events.
                var timeStamp = await DatabaseHelper.ExecuteQueryAndProcess($@"select top(1) OccurrenceTime from Event e join RelatedItems r on e.ID = r.EventID
                      where e.EventType = 15005 and e.HomeServerID = 0 and r.RelationCode = 15 and r.FTItemID = {elmoID} " +
                        $" and e.Details like N'%{toFrom?.Replace("'", "''")}%' order by e.OccurrenceTime desc", ProcessEventDate);

                if (timeStamp == DateTime.MinValue)
                {
                    details.Add("Key migration has been paused for a long time", true);
                }
                else
                {
                    details.Add("Key migration paused from", timeStamp);
                }

                // This check runs in both branches above. When no event was found, timeStamp is
                // MinValue and the month count is taken from it.
                if (DateTime.Now.PassedTimeInMonths(timeStamp) >= 6)
                {
                    severity = Severity.High;
                }
            }

            // The summary is added for every state, so the boolean appears even when nothing is
            // flagged.
            summary.Add("Key migration is paused", state == MifareSiteKeyMigrationState.Paused);

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Only the first row is read, and its value is cast directly to the enum.
        /// </summary>
        private async Task<MifareSiteKeyMigrationState> ProcessKeyMigrationState(SqlDataReader dbReader)
        {
            await dbReader.ReadAsync();
            return (MifareSiteKeyMigrationState)dbReader[0];
        }

        private async Task<int> ProcessElmoID(SqlDataReader dbReader)
        {
            await dbReader.ReadAsync();
            return (int)dbReader[0];
        }

        private async Task<DateTime> ProcessEventDate(SqlDataReader dbReader)
        {
            var result = DateTime.MinValue;
            if (dbReader.HasRows)
            {
                await dbReader.ReadAsync();
                result = ((DateTime)dbReader[0]).ToLocalTime();
            }

            return result;
        }
    }
}
