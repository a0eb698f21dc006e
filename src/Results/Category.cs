namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    /// <summary>
    /// The area a test looks at. Tests in None or ExtendedUnknown are left out of every run.
    /// </summary>
    public enum Category
    {
        None,
        ExtendedUnknown,
        Configuration,
        ServerSettings,
        Users,
        Hardware,
    }
}
