/*
 * Reports HBUS IO boards of the optical-tamper types that have their front or rear tamper switched
 * off, as a low-severity configuration finding. DoTestAsync builds one SQL query and passes it
 * with GenerateResults to DatabaseHelper.ExecuteQueryAndProcess. It then turns the returned device
 * list into a TestResult whose count is the number of boards found. This test selects exactly the
 * board types that CapssHbusDeviceDisabledTamperTest excludes, under the same tamper conditions,
 * so no board is reported by both tests.
 */
namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS
{
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Threading.Tasks;
    using Base;
    using Results;
    using Utils;

    [TestID("B8A0C34E-F84F-471A-A307-BCF3D9DB1DC5")]
    internal class CappsHbusIOBoardDisabledOpticalTamperTest : CapssTestBase
    {
        public CappsHbusIOBoardDisabledOpticalTamperTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <summary>
        /// The test runs when the base class accepts the running profiles. If the base class does
        /// not, it runs when any AACS profile is running, and that second check is evaluated only
        /// in this case.
        /// </summary>
        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles) => base.ContainsProfile(runningProfiles) || ContainsAnyAacsProfile(runningProfiles);

        public override string GetTestProfiles => GetCappsAndAacsProfile;


        public override string GetTestName() => GetPrefixedTestName("HBUS IO Boards with Optical Tamper disabled");

        protected override Category GetCategory() => Category.Configuration;


        protected override string GetDescription()
        {
            return "HBUS IO Boards should have tamper enabled unless installation location prohibits it.";
        }


        protected override async Task<TestResult> DoTestAsync()
        {
            // Only live local items count: rows with a deletion time or a non-zero HomeServerID
            // are skipped. The board types come from OpticalTamperIOBoards, joined with commas
            // directly into the IN list. A board qualifies if either tamper flag is 1.
            var results = await DatabaseHelper.ExecuteQueryAndProcess(
                                "SELECT ft.ID, ft.Name\r\n                                                                          FROM FTItem ft\r\n                                                                          JOIN HBUSIOBoards hbus on hbus.FTItemID = ft.ID\r\n                                                                          WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0 " +
                                "\r\n\t\t\t\t\t\t\t                                                                            " +
                                $"AND hbus.ErnieType in ({string.Join(",", OpticalTamperIOBoards)})" +
                                " \r\n\t\t\t\t\t\t\t                                                                            " +
                                "AND (hbus.DisableTamper = 1 OR hbus.DisableRearTamper = 1)",
                                GenerateResults);

            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Any finding gives Low rather than High severity, in line with the description
            // allowing for installation location. With no rows, severity stays None and no
            // recommendation is added.
            if (results.Any())
            {
                severity = Severity.Low;
                recommendations.Add("Confirm the tamper has been disabled for a well founded reason.");
            }

            summary.Add("Number of HBUS IO boards with tamper disabled", results.Count());
            details.Add("HBUSS IO boards with tamper disabled", results);

            return new TestResult(results.Count(), severity, recommendations, summary, details);
        }


        /// <summary>
        /// Maps each row to an HbusDevice from column 0 (an int ID) and column 1 (a string Name). A
        /// NULL in either column makes the cast throw. With no rows, the empty list is returned.
        /// </summary>
        private async Task<IEnumerable<HbusDevice>> GenerateResults(SqlDataReader dataReader)
        {
            var devices = new List<HbusDevice>();

            if (dataReader.HasRows)
            {
                while (await dataReader.ReadAsync())
                {
                    var id = (int)dataReader[0];
                    var name = (string)dataReader[1];
                    devices.Add(new HbusDevice(id, name));
                }
            }

            return devices;
        }
    }
}
