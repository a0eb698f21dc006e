namespace Zalmelin.Security.SecurityHealthCheck.Utils;

/// <summary>
/// Licensed features of the server that the tests ask about.
/// </summary>
public enum CCFeature
{
    CAPSS,
    PIIRedaction,
    PIV,
    GovPass,
}
