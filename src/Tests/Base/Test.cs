/*
 * Base for health-check tests: PerformTest stores an optional progress callback, times the
 * subclass's DoTestAsync, then stamps the result with a TestInfo built from the id attribute, a
 * name derived from the type, and the description, category, profiles and severities.
 * GetRunnability compares the server version in TestParams with MinimumSupportedVersion, and
 * ContainsProfile matches only the Standard profile unless overridden.
 */
using System.Text.RegularExpressions;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.Base;

public abstract class Test : ITest
{
    protected abstract Task<Results.TestResult> DoTestAsync();
    protected abstract string GetDescription();

    protected abstract Results.Category GetCategory();

    protected abstract IReadOnlyCollection<Results.Severity> GetPossibleSeverities();

    protected virtual CommandCentreVersion MinimumSupportedVersion => new(700, 0);

    protected Test(ITestParams testParams)
    {
        TestParams = testParams;
    }

    protected ITestParams TestParams { get; }

    protected virtual Guid GetTestID()
    {
        // Reads TestIDAttribute from the concrete type only, since inherit is false; with no
        // attribute the id is Guid.Empty.
        TestIDAttribute? attribute = Attribute.GetCustomAttribute(GetType(), typeof(TestIDAttribute), false) as TestIDAttribute;

        if (attribute != null)
        {
            return attribute.TestGuid;
        }

        return Guid.Empty;
    }

    public virtual string GetTestName()
    {
        // Splits the class name into words by putting a space before each digit run and before
        // each capital, except a capital inside a capital run unless it starts a lowercase word,
        // so "ABCTest2" becomes "ABC Test 2".
        return Regex.Replace(GetType().Name, "(?<!^)((?<!\\d)\\d|(?(?<=[A-Z])[A-Z](?=[a-z])|[A-Z]))", " $1");
    }
    public virtual TestRunnability GetRunnability()
    {
        if (TestParams.Version < MinimumSupportedVersion)
        {
            return TestRunnability.VersionNotSupported;
        }

        return TestRunnability.Runnable;
    }

    public virtual bool ContainsProfile(IEnumerable<Results.Profile> runningProfiles)
    {
        return runningProfiles.Contains(Results.Profile.Standard);
    }
    public virtual string GetTestProfiles
    {
        get
        {
            return Results.Profile.Standard.ToString();
        }
    }

    /// <summary>
    /// Severities are deduplicated and sorted by enum order.
    /// </summary>
    public TestInfo GetTestInfo() => new(GetTestID(), GetTestName(), GetDescription(), GetCategory(), GetTestProfiles, GetPossibleSeverities().Distinct().OrderBy(severity => severity).ToList());

    private Action<string>? m_updateProgress;

    protected async Task UpdateProgress(string progress)
    {
        if (m_updateProgress != null)
        {
            m_updateProgress.Invoke(progress);
            // Awaiting a 1 ms delay returns control to the caller after each report, before the
            // test goes on.
            await Task.Delay(1);
        }
    }

    public virtual async Task<Results.TestResult> PerformTest(Action<string>? updateProgress)
    {
        m_updateProgress = updateProgress;
        DateTime startTime = DateTime.Now;
        Results.TestResult testResult = await DoTestAsync();
        DateTime endTime = DateTime.Now;

        // Overwrites any TestInfo the subclass set; TimeTaken is the TimeSpan text of the
        // wall-clock time elapsed.
        testResult.TestInfo = GetTestInfo();
        testResult.TimeTaken = (endTime - startTime).ToString();
        return testResult;
    }

    public override string ToString()
    {
        return GetTestInfo().ToString();
    }
}


[Serializable]
public class TestException : Exception
{
    public TestException() { }
    public TestException(string message) : base(message) { }
    public TestException(string message, Exception inner) : base(message, inner) { }
    protected TestException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
}
