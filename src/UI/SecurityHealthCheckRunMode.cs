namespace Zalmelin.Security.SecurityHealthCheck.UI
{
    /// <summary>
    /// What the setup screen checks: the server, or the client programs of a workstation.
    /// </summary>
    public enum SecurityHealthCheckRunMode
    {
        Server,
        Workstation,
    }
}
