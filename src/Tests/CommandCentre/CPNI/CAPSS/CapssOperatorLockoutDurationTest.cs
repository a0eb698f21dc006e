/*
 * Reads the configured number of failed logon attempts before operator lockout and rates it High
 * when it falls outside 3 to 10 inclusive. The test applies when CAPSS or any AACS profile is
 * running.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS;

[TestID("FBCA4357-D6FE-4A99-B0D3-5E30F5A71DED")]
class CapssOperatorLockoutDurationTest : CapssTestBase
{
    /// <summary>
    /// Both limits are inclusive and are also quoted in the description and recommendation text.
    /// </summary>
    private const int MaxFailedAttempts = 10;
    private const int MinFailedAttempts = 3;

    public CapssOperatorLockoutDurationTest(ITestParams testParams) : base(testParams) { }
    public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
    {
        // The base call is evaluated first, so RunningProfiles is stored even when only the AACS
        // check matches.
        return base.ContainsProfile(runningProfiles) || ContainsAnyAacsProfile(runningProfiles);
    }

    public override string GetTestProfiles
    {
        get
        {
            return GetCappsAndAacsProfile;
        }
    }

    public override string GetTestName() => GetPrefixedTestName("Check Operator Lockout settings");

    protected override string GetDescription() => $@"Check that operators are set to be locked out after failed logon attempts.
    Server Properties > Operator Defaults > Operator Lockout > 'Number of failed attempts before lockout' is set to between {MinFailedAttempts} and {MaxFailedAttempts}";

    protected override Results.Category GetCategory() => Results.Category.Users;

    protected override async Task<TestResult> DoTestAsync()
    {
        // The cast expects the scalar to be a non-null int.
        int failedLogOnAttempts = (int)await DatabaseHelper.ExecuteScalar(@"SELECT FailedAttemptsBeforeLockout FROM OperatorSiteRestrictions");
        
        
        Severity severity = Severity.None;
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        // For example, 3 and 10 pass, while 2, 11 or 0 fail and are added to details.
        if (failedLogOnAttempts < MinFailedAttempts || failedLogOnAttempts > MaxFailedAttempts)
        {
            severity = Severity.High;
            recommendations.Add($"Operators should be locked out after sequential failed logons.  Lockout should be set to between {MinFailedAttempts} and {MaxFailedAttempts} attempts.");
            details.Add("Number of incorrect PIN entries", failedLogOnAttempts);
        }
        // The summary is true only when no recommendation was added.
        summary.Add("Operator lockout is correctly configured", !recommendations.Any());
        // The count is 1 for a failing setting and 0 otherwise.
        return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);
    }
}
