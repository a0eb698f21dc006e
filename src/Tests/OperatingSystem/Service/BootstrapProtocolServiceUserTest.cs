/*
 * Runs the ServiceUserTest account check on the "FT Bootstrap Protocol Service" service, labelled
 * without the prefix, with the short recommendation.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    [TestID("EE87071A-95E0-41B5-9354-C14660F5F0E8")]
    class BootstrapProtocolServiceUserTest : ServiceUserTest
    {
        public BootstrapProtocolServiceUserTest(ITestParams testParams) : base(testParams, "FT Bootstrap Protocol Service", "Bootstrap Protocol Service") { }
    }
}
