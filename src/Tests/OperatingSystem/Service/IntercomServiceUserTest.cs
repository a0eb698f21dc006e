/*
 * Runs the ServiceUserTest account check on the "FT Intercom Service" service; its display name
 * drops the prefix.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    [TestID("CA1AF607-A558-47DE-8B77-78FB05B6B3C7")]
    class IntercomServiceUserTest : ServiceUserTest
    {
        public IntercomServiceUserTest(ITestParams testParams) : base(testParams, "FT Intercom Service", "Intercom Service") { }
    }
}
