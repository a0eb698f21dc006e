namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Common;

/// <summary>
/// The site's MIFARE key migration state, as SingleValues stores it. The code gives no numbers for
/// these states, so they follow the order of the server's state messages (Stopped, In Progress,
/// Paused); they must be checked against the server's own values.
/// </summary>
public enum MifareSiteKeyMigrationState
{
    Stopped,
    InProgress,
    Paused,
}
