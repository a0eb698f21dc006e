namespace Zalmelin.Security.SecurityHealthCheck.Tests.Base;

/// <summary>
/// Whether a test can run with the given parameters.
/// </summary>
public enum TestRunnability
{
    Runnable,
    VersionNotSupported,
    UnspecifiedParams,
}
