// Stand-in for the server's password scheme of releases before 7.70, which scrambles a stored
// password with the site serial. The real one belongs to the host server and is not part of this
// code. This stand-in refuses, so a check that needs it logs the row and fails.
namespace Zalmelin.Security.SecurityHealthCheck.Utils;

internal static class Encrypt32
{
    public static string DecryptPassword(byte[] encryptedPassword, uint serial)
    {
        throw new NotSupportedException("The password scheme of releases before 7.70 is not available.");
    }
}
