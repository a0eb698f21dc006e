namespace Zalmelin.Security.SecurityHealthCheck.Entities;

/// <summary>
/// HBUS device types, as stored in the database. The code names these members but gives no
/// numbers for them, so they take the enum's own numbers in the order written; they must be set to
/// the server's own values before a check that compares them with the database can be trusted.
/// </summary>
public enum HBUSDeviceType
{
    ioBoard6Input1RelayOpticalTamper,
    ioBoard6Input1RelayOpticalTamperAndPowerDetect,
    ioBoard6Input1RelayAndAdvancedContactStatesOpticalTamperAndPowerDetect,
}
