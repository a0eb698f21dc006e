// Stand-in for the server's derivation of the ccftsa database password from the logon name and the
// site serial. The real one belongs to the host server and is not part of this code. This stand-in
// refuses, so DatabaseHelper falls back to Windows authentication.
namespace Zalmelin.Security.SecurityHealthCheck.Utils;

internal static class CcftsaPasswordHelper
{
    public static string GetPassword(string logon, int serial)
    {
        throw new NotSupportedException("The ccftsa password derivation is not available.");
    }
}
