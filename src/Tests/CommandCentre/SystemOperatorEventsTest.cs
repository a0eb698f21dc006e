/*
 * Measures how active the system operator account is by counting Event rows linked to its FTItemID
 * through RelatedItems over the last 30 days. Separately, it records whether that operator may log
 * on to the client in the root division. The event count drives both the flagged-item count and
 * the severity, while the logon flag only goes into the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
	[TestID("E9008AF4-2847-49B2-8A67-F9BBDCA936B7")]
	class SystemOperatorEventsTest : Test
	{
		public SystemOperatorEventsTest(ITestParams testParams) : base(testParams)
		{
		}

		protected override Category GetCategory()
		{
			return Category.ExtendedUnknown;
		}

		protected override string GetDescription()
		{
			return "Gets the number of events associated with the system operator within the last 30 days";
		}

		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity>
			{
				Severity.None,
				Severity.Low,
				Severity.Medium,
				Severity.High
			};
		}

		protected async override Task<TestResult> DoTestAsync()
		{
			var severity = Severity.None;
			var recommendations = new List<string>();
			var summary = new Dictionary<string, object>();
			var details = new Dictionary<string, object>();


			// The system operator's FTItemID read here is embedded directly into the event-count
			// query below.
			var systemOperatorFTItemId = (int)await DatabaseHelper.ExecuteScalar(
				@"SELECT op.FTItemID FROM Operator op WHERE op.IsSystemOperator = 1");

			// Is the system operator currently enabled to log in to the client? Only then does
			// the query return a row.
			var systemOperatorLoginEnabled = await DatabaseHelper.ExecuteScalar(
				@"Select op.FTItemID, ft.Name, op.LogonName From Operator op, FTItem ft Where op.IsSystemOperator = 1 and op.AllowCommandCentreLogon = 1 and op.FTItemID = ft.ID AND ft.DivisionID = (select RootDivisionID from SingleValues)") != null;
			

			// How much traffic has this operator caused in the last X days?
			int eventCount = (int)await DatabaseHelper.ExecuteScalar(
				$@"SELECT COUNT(e.ID) FROM Event e
INNER JOIN RelatedItems rel on rel.EventID = e.ID
WHERE e.OccurrenceTime >= DATEADD(DAY, -30, GETDATE()) AND rel.FTItemID = {systemOperatorFTItemId}", false);

			// The thresholds are strict: 51 or more events give High, 11 to 50 give Medium, 1 to
			// 10 give Low and 0 gives None. For example, exactly 50 is Medium.
			if (eventCount > 50)
			{
				severity = Severity.High;
			}
			else if (eventCount > 10)
			{
				severity = Severity.Medium;
			}
			else if (eventCount > 0)
			{
				severity = Severity.Low;
			}
			else
			{
				severity = Severity.None;
			}

			if (eventCount > 0)
			{
				recommendations.Add($"Disable the System Operator account and use an account that has only the minimum required privileges.");
			}

			// eventCount itself is the flagged-item count, so every related event counts as one
			// item.
			TestResult testResult = new TestResult(eventCount, severity, recommendations, summary, details);
			testResult.PossibleSeverities = new[] { Severity.None, Severity.Low, Severity.Medium, Severity.High };
			// These entries are added through the result after construction, so the enabled flag
			// and the event count are present whatever the severity.
			testResult.Summary.Add("System operator enabled", systemOperatorLoginEnabled);
			testResult.Details.Add("Number of Events associated with the System Operator", eventCount);

			return testResult;
		}
	}
}
