namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    /// <summary>
    /// How serious a test result is. Members are declared in rising order, so comparing the
    /// integer values ranks them.
    /// </summary>
    public enum Severity
    {
        None,
        Info,
        Low,
        Medium,
        High,
        Critical,

        /// <summary>
        /// A clean result; it has the value of None and is counted with it.
        /// </summary>
        Pass = None,
    }
}
