using Microsoft.Win32;

namespace Zalmelin.Security.SecurityHealthCheck.Utils;

/// <summary>
/// Reads values from the local machine's registry. A missing key or value reads as null.
/// </summary>
public static class RegistryHelper
{
    /// <summary>
    /// The server's own key, under HKEY_LOCAL_MACHINE.
    /// </summary>
    private const string CommandCentreKey = @"SOFTWARE\Zalmelin\Command Centre";

    public const string InstallPath = "Install Path";

    public const string InstallType = "InstallType";

    public static object GetCommandCentreRegistryValue(string valueName)
    {
        return GetRegistryValue(CommandCentreKey, valueName);
    }

    public static object GetRegistryValue(string keyPath, string valueName)
    {
        using var key = Registry.LocalMachine.OpenSubKey(keyPath);
        return key?.GetValue(valueName);
    }
}
