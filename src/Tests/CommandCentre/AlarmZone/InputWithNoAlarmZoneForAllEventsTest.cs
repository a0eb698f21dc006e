/*
 * Reports Inputs with no 'Alarm Zone for all Events': the base query is limited to Input ids, rows
 * are read without a type and sorted by name, and any hit raises severity to Medium with one
 * recommendation.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.AlarmZone;

[TestID("73ABF2A8-A9D8-4F84-8815-5C849D686221")]
internal class InputWithNoAlarmZoneForAllEventsTest : NoAlarmZoneForAllEventsTest
{
    public InputWithNoAlarmZoneForAllEventsTest(ITestParams testParams) : base(testParams)
    {
    }

    protected override Results.Category GetCategory() => Results.Category.Configuration;

    protected override string GetDescription()
        => "Checks for Inputs that don't have 'Alarm Zone for all Events' set. If any are found, the test is flagged with Medium Severity.";

    protected override IReadOnlyCollection<Results.Severity> GetPossibleSeverities()
        => new List<Results.Severity>() { Results.Severity.None, Results.Severity.Medium };

    /// <summary>
    /// Inserted into the IN clause of the base query, so only site items whose id is an Input row
    /// are checked.
    /// </summary>
    protected override string GetItemsToIncludeQuery()
        => "SELECT inp.FTItemID FROM Input inp";

    protected override async Task<Results.TestResult> DoTestAsync()
    {
        Results.Severity severity = Results.Severity.None;
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        // Passing false skips the type lookup, so each item serializes without a Type.
        IReadOnlyList<NoAlarmZoneItem> noAlarmZoneItems = await Utils.DatabaseHelper.ExecuteQueryAndProcess(GetQuery(), reader => ProcessItems(reader, false), true);

        // This count is both the test's item count and the summary number; the full list goes to
        // details.
        int count = noAlarmZoneItems.Count;
        // Zero hits leave the severity at None and add no recommendation.
        if (count > 0)
        {
            severity = Results.Severity.Medium;
            recommendations.Add("Ensure that 'Alarm Zone for All Events' is configured for Inputs.");
        }

        summary.Add("Number of Inputs with no 'Alarm Zone for All Events'", noAlarmZoneItems.Count);

        details.Add("Inputs with no 'Alarm Zone for All Events'", noAlarmZoneItems);

        return new Results.TestResult(count, severity, recommendations, summary, details);
    }
}
