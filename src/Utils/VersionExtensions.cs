/*
 * Pads minor to two digits and build to three, so 1.2.3 becomes "1.02.003"; revision is dropped.
 */
using System;

namespace Zalmelin.Security.SecurityHealthCheck.Utils
{
    internal static class VersionExtensions
    {
        public static String VersionString(this Version v)
        {
            return string.Format("{0}.{1:00}.{2:000}", new object[] { v.Major, v.Minor, v.Build });
        }
    }
}
