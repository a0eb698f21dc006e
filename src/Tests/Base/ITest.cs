namespace Zalmelin.Security.SecurityHealthCheck.Tests.Base;

/// <summary>
/// A single health check that can be run and reported.
/// </summary>
public interface ITest
{
    TestRunnability GetRunnability();

    TestInfo GetTestInfo();

    Task<Results.TestResult> PerformTest(Action<string>? updateProgress);
}
