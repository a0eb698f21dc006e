/*
 * Reports controllers that have DIP switch 1 enabled, since that switch controls a web diagnostic
 * interface. A site-wide setting is checked first: if SingleValues has DisableBertWebServices and
 * it is true, a zero result is returned at once. Otherwise the Bert table is queried for
 * DipSw1Enabled rows, and ProcessControllers turns the reader into a list. DoTestAsync then
 * derives the count, the severity and the recommendation from that list. Only releases of 800 and
 * later are runnable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller
{
    /**
     * Web Diagnostics - disable via DIP switch 1
     */
    [TestID("190903F0-26A0-483B-ADA5-E5CC6CD7E767")]
    class WebDiagnosticsTest : Test
    {
        public WebDiagnosticsTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        public override TestRunnability GetRunnability()
        {
            var runnability = base.GetRunnability();
            // Only a runnable test is version gated: a release below 800 is reported as unsupported,
            // and any other runnability from the base passes through unchanged.
            if (runnability == TestRunnability.Runnable && TestParams.Version.Release < 800)
            {
                return TestRunnability.VersionNotSupported;
            }
            return runnability;
        }

        protected override string GetDescription()
        {
            return "Checks for web diagnostic interfaces controlled by DIP switch 1. If any are found, the test is flagged with Medium severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.Medium };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // Created up front because both the early return and the final result use them.
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            if (await DatabaseHelper.IsValidColumn("SingleValues", "DisableBertWebServices"))
            {
                // The column's value is read as a scalar and converted to a bool. True means
                // controller web services are disabled for the whole site.
                bool disableBert = System.Convert.ToBoolean(await DatabaseHelper.ExecuteScalar("SELECT DisableBertWebServices FROM SingleValues"));
                if (disableBert)
                {
                    // The early result still puts an empty controller list under the same details
                    // key, so its shape matches a normal run.
                    summary.Add("Site has disabled Controller web services", true);
                    details.Add("Controllers with Dip Switch 1 controlling the diagnostic web interface", new List<Controller>());
                    return new TestResult(0, Severity.None, recommendations, summary, details);
                }
            }

            // Here ExecuteQueryAndProcess returns whatever ProcessControllers produces, a list
            // rather than a TestResult. DoTestAsync therefore builds the result itself.
            IReadOnlyList<Controller> diagControllers =
                await DatabaseHelper.ExecuteQueryAndProcess(
                    "SELECT ft.ID, ft.Name, fttype.NameKeyCode FROM Bert b\r\n" +
                    "                INNER JOIN FTItem ft on ft.ID = b.FTItemID\r\n" +
                    "                INNER JOIN FTItemType fttype on ft.TypeID = fttype.ID\r\n" +
                    "                WHERE b.DipSw1Enabled = 1 AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0\r\n" +
                    "                ORDER BY ft.Name",
                    ProcessControllers,
                    true
                );

            int numDipswitch1Bertc = diagControllers.Count;
            // Severity and the recommendation both depend on the list being non-empty. For
            // example, two matching controllers give a count of 2, Medium severity and one
            // recommendation.
            Severity severity = diagControllers.Any() ? Severity.Medium : Severity.None;

            if (numDipswitch1Bertc > 0)
            {
                recommendations.Add("Disable web diagnostics via DIP switch 1.");
            }
            summary.Add("Number of Controllers with Dip Switch 1 controlling the diagnostic web interface", diagControllers.Count);
            details.Add("Controllers with Dip Switch 1 controlling the diagnostic web interface", diagControllers);

            return new TestResult(numDipswitch1Bertc, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Builds the controller list in the order the query returns, which is by name. It returns
        /// an empty list when there are no rows.
        /// </summary>
        private async Task<IReadOnlyList<Controller>> ProcessControllers(System.Data.SqlClient.SqlDataReader controllerReader)
        {
            List<Controller> dipswitchOneControllers = new List<Controller>();
            if (controllerReader.HasRows)
            {
                while (await controllerReader.ReadAsync())
                {
                    int id = (int)controllerReader[0];
                    string name = (string)controllerReader[1];
                    // The NameKeyCode column is resolved to a readable controller type name before
                    // the item is stored.
                    string type = CCNTResourceManager.Instance.GetTypeName((int)controllerReader[2]);
                    dipswitchOneControllers.Add(new Controller(id, name, type));
                }
            }
            return dipswitchOneControllers;
        }

        /// <summary>
        /// Holds the id, name and resolved type name of a controller with DIP switch 1 enabled.
        /// </summary>
        private class Controller : TypedItem
        {
            public Controller(int id, string name, string type) : base(id, name, type)
            {
            }
        }
    }
}
