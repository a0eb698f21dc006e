using MileVo;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Utils;

/// <summary>
/// Answers licence questions from what the server's licence manager said when Initialize ran.
/// Before Initialize, nothing is licensed, every limit is 0 and the serial and validity are empty.
/// </summary>
public static class LicenseHelper
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    private static Dictionary<CCFeature, LicensedState> s_features = [];

    private static Dictionary<CCLimit, int> s_limits = [];

    private static string s_serialNumber = string.Empty;

    private static string s_licenseValid = string.Empty;

    /// <summary>
    /// Reads every feature, limit, the serial number and the validity from the licence manager of
    /// the installed release, replacing what an earlier call read.
    /// </summary>
    public static void Initialize(CommandCentreVersion version)
    {
        logger.Info($"Reading the licence of release {version}");
        var manager = new LicenseManager();
        s_features = Enum.GetValues<CCFeature>().ToDictionary(feature => feature, feature => manager.GetFeatureState(feature.ToString()));
        s_limits = Enum.GetValues<CCLimit>().ToDictionary(limit => limit, limit => manager.GetLimit(limit.ToString()));
        s_serialNumber = manager.SerialNumber ?? string.Empty;
        s_licenseValid = manager.IsValid ?? string.Empty;
    }

    /// <summary>
    /// A feature in its grace period still counts as enabled.
    /// </summary>
    public static bool IsFeatureEnabled(CCFeature feature)
    {
        return s_features.GetValueOrDefault(feature) != LicensedState.Unlicensed;
    }

    public static int GetLimit(CCLimit limit)
    {
        return s_limits.GetValueOrDefault(limit);
    }

    public static string GetSerialNumber()
    {
        return s_serialNumber;
    }

    /// <summary>
    /// "True" or "False" as text; empty when the licence could not be read.
    /// </summary>
    public static string CheckLicenseValid()
    {
        return s_licenseValid;
    }
}
