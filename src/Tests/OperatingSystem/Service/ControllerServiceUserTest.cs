/*
 * Runs the ServiceUserTest account check on the "FT Controller Service" service, with
 * isMainService left false.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    [TestID("7AB4B071-2397-4DA3-8F35-0C251B563FFC")]
    class ControllerServiceUserTest: ServiceUserTest
    {
        public ControllerServiceUserTest(ITestParams testParams) : base(testParams, "FT Controller Service", "Controller Service") { }
    }
}
