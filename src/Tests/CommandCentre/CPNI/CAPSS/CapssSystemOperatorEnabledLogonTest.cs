/*
 * Checks the alarm priority of the event type named as System Operator Logon Enabled, using the
 * state code held in COMMAND_CENTRE_STATE_CODE. The priority is first taken from the event type's
 * default action plan. If that gives none, the priority comes from the default action plan of the
 * group in EVENT_GROUP_NUM. A priority below HIGH_PRIORITY adds a recommendation and makes the
 * severity High. Runnability needs release 870 or later.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS;

[TestID("EF010001-3C52-40AB-AB06-573D597A50AD")]
class CapssSystemOperatorEnabledLogonTest : CapssTestBase
{
    /// <summary>
    /// These values are written directly into the SQL text of both queries.
    /// </summary>
    private static int EVENT_GROUP_NUM = 273;
    private static int EVENT_TYPE_NUM = 42700;
    private static int HIGH_PRIORITY = 7;
    private static int COMMAND_CENTRE_STATE_CODE = 5;
    public CapssSystemOperatorEnabledLogonTest(ITestParams testParams) : base(testParams) { }

    public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
    {
        return base.ContainsProfile(runningProfiles) || ContainsAnyAacsProfile(runningProfiles);
    }

    public override string GetTestProfiles
    {
        get
        {
            return GetCappsAndAacsProfile;
        }
    }

    public override string GetTestName() => GetPrefixedTestName("System Operator Logon Enabled Alarm");

    protected override string GetDescription() => "Check that 'System Operator Logon Enabled' event is configured to be a High or above priority alarm.";

    protected override Results.Category GetCategory() => Results.Category.ServerSettings;

    /// <summary>
    /// Raises the base minimum release of 860 to 870, so GetRunnability reports VersionNotSupported
    /// on older releases.
    /// </summary>
    public override int GetVersionNumber() => 870;

    protected override async Task<TestResult> DoTestAsync()
    {
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        // The event type's own default action plan wins. The left join can return a row with a
        // null priority when the plan has no state for this state code; that DBNull counts as no
        // priority, like a missing row.
        object? operatorLogonAlarmPriority = await DatabaseHelper.ExecuteScalar($@"Select aps.Priority From EventTypeDefaultActionPlan etdap
left outer join ActionPlanState aps on etdap.ActionPlanId = aps.ActionPlanID and aps.StateCode = {COMMAND_CENTRE_STATE_CODE}
where etdap.EventTypeId = {EVENT_TYPE_NUM}");
        if (operatorLogonAlarmPriority != null && operatorLogonAlarmPriority != DBNull.Value)
        {
            // For example, a priority of 6 fails, while 7 or higher passes.
            if ((int)operatorLogonAlarmPriority < HIGH_PRIORITY)
            {
                recommendations.Add($"Configure the Event Type 'System Operator Logon Enabled' to have a High or above alarm priority");
            }
        }
        else
        {
            // This runs when the event type's default action plan gives no priority; the event
            // group's default plan is used instead.
            object? defaultPriority = await DatabaseHelper.ExecuteScalar($@"SELECT aps.Priority FROM EventGroup eg
LEFT OUTER JOIN ActionPlanState aps ON eg.DefaultActionPlanID = aps.ActionPlanID and aps.StateCode = {COMMAND_CENTRE_STATE_CODE}
WHERE eg.ID = {EVENT_GROUP_NUM}");
            // When the group plan also yields no priority, nothing is added and the test passes.
            if (defaultPriority != null && defaultPriority != DBNull.Value && (int)defaultPriority < HIGH_PRIORITY)
            {
                recommendations.Add($"Configure the Event Type 'System Operator Logon Enabled' to have a High or above alarm priority");
            }
        }

        // The summary is true only when neither branch added a recommendation.
        summary.Add("Event Type 'System Operator Logon Enabled' has a High or above alarm priority", !recommendations.Any());

        // Either branch adds at most one recommendation, so the count below is 1 or 0.
        Severity severity = recommendations.Any() ? Severity.High : Severity.None;
        return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);
    }
}
