/*
 * Reports any item lacking 'Alarm Zone for all Events': the base query is limited to every FTItem
 * id, each row's type key is turned into a name, and results go out as a full list plus counts per
 * type. Any hit sets Medium severity.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.AlarmZone;

[TestID("63D0682C-0CF8-4A47-90AE-43DE00D86457")]
internal class ItemWithNoAlarmZoneForAllEventsTest : NoAlarmZoneForAllEventsTest
{
    public ItemWithNoAlarmZoneForAllEventsTest(ITestParams testParams) : base(testParams)
    {
    }

    protected override Results.Category GetCategory() => Results.Category.ExtendedUnknown;

    protected override string GetDescription()
        => "Checks for any Items that have no 'Alarm Zone for all Events' set to ensure tamper alarms are raised. If any such Items are found, the test is flagged with Medium Severity.";

    protected override IReadOnlyCollection<Results.Severity> GetPossibleSeverities()
        => new List<Results.Severity>() { Results.Severity.None, Results.Severity.Medium };

    /// <summary>
    /// Every FTItem id qualifies, so only the base query's own filters narrow the set.
    /// </summary>
    protected override string GetItemsToIncludeQuery()
        => "SELECT ft.ID FROM FTItem ft";

    protected override async Task<Results.TestResult> DoTestAsync()
    {
        Results.Severity severity = Results.Severity.None;
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        // Passing true resolves the type column into Type, and items come back sorted by type,
        // then name.
        IReadOnlyList<NoAlarmZoneItem> noAlarmZoneItems = await Utils.DatabaseHelper.ExecuteQueryAndProcess(GetQuery(), reader => ProcessItems(reader, true), true);

        // Largest groups come first, with ties broken by type name: counts A=2, B=3, C=2 give the
        // order B, A, C.
        var itemsGroupedByType = noAlarmZoneItems.GroupBy(item => item.Type).OrderByDescending(group => group.Count()).ThenBy(group => group.First().Type);

        int count = noAlarmZoneItems.Count;
        if (count > 0)
        {
            severity = Results.Severity.Medium;
            recommendations.Add("Assign an 'Alarm Zone For all Events' to all Items");
        }

        summary.Add("Number of Items with no 'Alarm Zone for all Events'", noAlarmZoneItems.Count);

        // Each entry pairs a type with its count; the query is deferred and runs when it is
        // enumerated, such as at serialization.
        summary.Add("Items with no 'Alarm Zone for All Events' by type",
            from @group in itemsGroupedByType
            let item = @group.First()
            select new { type = item.Type, count = @group.Count() });

        details.Add("Items with no 'Alarm Zone for All Events'", noAlarmZoneItems);

        return new Results.TestResult(count, severity, recommendations, summary, details);
    }
}
