using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    [TestID("6F4B2EF2-1526-47E6-B204-E23F8AC9EB50")]
    class VisitorManagementServiceUserTest : ServiceUserTest
    {
        /// <summary>
        /// The lookup name carries the "FT" prefix, while the display name does not.
        /// </summary>
        public VisitorManagementServiceUserTest(ITestParams testParams) : base(testParams, "FT Visitor Management Service", "Visitor Management Service") { }
    }
}
