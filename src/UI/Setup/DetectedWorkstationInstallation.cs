/*
 * Records a workstation executable's path and reads its product version from the file once, at
 * construction; FileName is derived from the path on each read.
 */
using System.Diagnostics;
using System.IO;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Setup;

public class DetectedWorkstationInstallation
{
    public DetectedWorkstationInstallation(string path)
    {
        Path = path;
        Version = FileVersionInfo.GetVersionInfo(path).ProductVersion;
    }

    public string FileName => System.IO.Path.GetFileName(Path);
    public string Version { get; }
    public string Path { get; }
}
