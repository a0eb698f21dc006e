/*
 * Holds, as string constants, the executable and folder names of the configuration, client and
 * visitor management programs, and the name of the JSON file listing installed third-party files.
 */
namespace Zalmelin.Security.SecurityHealthCheck.Utils;

public class Constants
{
    public const string ConfigurationClientApplication = "CCFT.exe";
    public const string CommandCentreClientApplication = "CommandCentreClient.exe";
    public const string VisitorManangementClientApplication = "VMCABClient.exe";
    public const string VisitorManangementKioskApplication = "VMKiosk.exe";

    /// <summary>
    /// Folder names are verbatim strings, so a backslash such as the one in vmclient\files is a
    /// literal path separator.
    /// </summary>
    public const string ConfigurationClientDirName = @"ConfigClient";
    public const string CommandCentreClientDirName = @"Client";
    public const string VisitorManagementClientDirName = @"vmclient\files";
    public const string VisitorManagementKioskDirName = @"vmkiosksetup\vmkiosk";

    public const string InstalledThirdPartyFilesFile = @"InstalledThirdPartyFiles.json";
}
