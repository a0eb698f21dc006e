/*
 * Reports HBUS IO boards, keypad readers and terminals that have their tamper disabled, as a High
 * finding. DoTestAsync starts three queries, and each uses the shared GenerateResults to turn rows
 * into HbusDevice entries. It waits for all three and merges the lists into one result whose count
 * is the total number of devices. IO boards of the optical-tamper types are left out here, because
 * CappsHbusIOBoardDisabledOpticalTamperTest reports them at Low severity.
 */
namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS
{
    using Base;
    using Results;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Threading.Tasks;
    using Utils;

    [TestID("52FBCDCD-7EA6-4F16-8FA0-779285652B7B")]
    internal class CapssHbusDeviceDisabledTamperTest : CapssTestBase
    {
        public CapssHbusDeviceDisabledTamperTest(ITestParams testParams) : base(testParams)
        {
        }
        /// <summary>
        /// The test runs under the base profiles, or under any AACS profile when the base profiles
        /// do not match.
        /// </summary>
        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles) => base.ContainsProfile(runningProfiles) || ContainsAnyAacsProfile(runningProfiles);

        public override string GetTestProfiles => GetCappsAndAacsProfile;

        public override string GetTestName() => GetPrefixedTestName("HBUS Devices with Tamper disabled");

        protected override Category GetCategory() => Category.Configuration;

        protected override string GetDescription()
        {
            return "HBUS devices should not have their tamper disabled (test excludes IO Boards with Optical Tamper).";
        }


        protected override async Task<TestResult> DoTestAsync()
        {
            // The three ExecuteQueryAndProcess calls start while the list is being built, before
            // any await, so they can run at the same time. Each query keeps only items with no
            // deletion time and HomeServerID 0. For IO boards, either tamper flag counts.
            var deviceTasks = new List<Task<IEnumerable<HbusDevice>>>
            {
                // HBUS IO boards must be separately tested, being protected by Tamper or Rear Tamper
                DatabaseHelper.ExecuteQueryAndProcess(
                                "SELECT ft.ID, ft.Name\r\n                                                        FROM FTItem ft\r\n                                                        JOIN HBUSIOBoards hbus on hbus.FTItemID = ft.ID\r\n                                                        WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0 " +
                                "\r\n                                                                                      AND (hbus.DisableTamper = 1 OR hbus.DisableRearTamper = 1)" +
                                "\r\n                                                                                      " +
                                $"AND hbus.ErnieType not in ({string.Join(",", OpticalTamperIOBoards)})",
                                GenerateResults),
                // HBUS Keypad and Readers protected by Tamper
                DatabaseHelper.ExecuteQueryAndProcess(
                                "SELECT ft.ID, ft.Name\r\n                                                        FROM FTItem ft\r\n                                                        JOIN HBUSKeypadReader hbus on hbus.FTItemID = ft.ID\r\n                                                        WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0 AND hbus.DisableTamper = 1",
                                GenerateResults),
                // HBUS Terminals protected by Tamper
                DatabaseHelper.ExecuteQueryAndProcess(
                                "SELECT ft.ID, ft.Name\r\n                                                        FROM FTItem ft\r\n                                                        JOIN HBUSTerminals hbus on hbus.FTItemID = ft.ID\r\n                                                        WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0 AND hbus.DisableTamper = 1",
                                GenerateResults)
            };
            // Task.WhenAll returns the lists in the order of deviceTasks, so after SelectMany the
            // IO boards come first, then keypads and readers, then terminals. If any query fails,
            // the await rethrows and no result is built.
            var results = (await Task.WhenAll(deviceTasks)).SelectMany(s => s);

            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // ToList evaluates the merged sequence once, so the count and the details entry use
            // the same list. For example, 2 boards, 0 readers and 1 terminal give count 3 and High
            // severity.
            var hbus = results.ToList();

            if (hbus.Count > 0)
            {
                severity = Severity.High;
                recommendations.Add("Tamper should be enabled for all listed HBUS devices");
            }

            summary.Add("Number of HBUS devices with tamper disabled", hbus.Count);
            details.Add("HBUS devices with tamper disabled", hbus);

            return new TestResult(hbus.Count, severity, recommendations, summary, details);
        }

        /// <summary>
        /// All three queries use this method, so every SELECT must return an int ID in column 0 and
        /// a string Name in column 1. With no rows, the list is empty.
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
