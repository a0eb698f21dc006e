/*
 * Runs the ServiceUserTest account check on its service and passes true for isMainService, so the
 * longer main-service recommendation text can apply.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    [TestID("CEEBA52E-A837-4BC5-8CCA-DCB7D063FEB7")]
    class CommandCentreServiceUserTest : ServiceUserTest
    {
        public CommandCentreServiceUserTest(ITestParams testParams) : base(testParams, "FT Command Centre Service", "Command Centre Service", true) { }
    }
}
