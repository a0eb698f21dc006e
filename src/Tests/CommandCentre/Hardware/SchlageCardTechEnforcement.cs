namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Hardware;

/// <summary>
/// Card technologies a Schlage device accepts, one bit each. The code names these members but
/// gives no bits for them, so they take the next bits in the order written; they must be set to
/// the server's own values before the check can be trusted.
/// </summary>
[Flags]
public enum SchlageCardTechEnforcement
{
    MIFARE_CLASSIC = 1,
    OneTwoFive = 2,
    MAGSTRIPE = 4,
}
