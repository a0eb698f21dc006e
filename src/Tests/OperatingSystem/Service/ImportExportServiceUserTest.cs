/*
 * Runs the ServiceUserTest account check on the import-export service, passing a separate display
 * name and the default isMainService of false.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    [TestID("FB34E09D-D69B-48BC-A234-795FFBD4FBB1")]
    class ImportExportServiceUserTest : ServiceUserTest
    {
        public ImportExportServiceUserTest(ITestParams testParams) : base(testParams, "FT Import - Export Service", "Import - Export Service") { }
    }
}
