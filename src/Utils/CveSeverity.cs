namespace Zalmelin.Security.SecurityHealthCheck.Utils;

/// <summary>
/// The severity a published vulnerability is given. Members rise in severity, so ordering by value
/// ranks them.
/// </summary>
public enum CveSeverity
{
    Low,
    Medium,
    High,
    Critical,
}
