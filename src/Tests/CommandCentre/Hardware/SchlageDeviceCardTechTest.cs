/*
 * Flags Schlage AD series devices in a Command Centre database whose card technology setting has
 * any of three card-type bits set. Runnability requires server version 840.0 or later. DoTestAsync
 * first confirms the CardTechEnforcement column exists, then runs a query and passes its reader to
 * GenerateResults, which builds the result. If the column is missing, an empty None result is
 * returned.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Hardware
{
    [TestID("929D6FEF-AE5A-4259-8A66-0C30D02EE300")]
    internal class SchlageDeviceCardTechTest : Test
    {
        public SchlageDeviceCardTechTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.Hardware;
        }

        public override string GetTestName()
        {
            return "Schlage AD series Card Technology Test";
        }

        protected override string GetDescription()
        {
            return "Checks for Schlage AD series readers that have enabled the use of insecure card technologies. If any are found, the test is flagged with High Severity. ";
        }

        public override TestRunnability GetRunnability()
        {
            CommandCentreVersion minRequiredVersion = new CommandCentreVersion(840, 0);

            // Any version below 840.0 is reported as unsupported and the test is not run.
            if (!(TestParams.Version >= minRequiredVersion))
            {
                return TestRunnability.VersionNotSupported;
            }

            return TestRunnability.Runnable;
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.High };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            int flaggedItemCount = 0;
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Interpolated into the query so that only FTItem rows of this type ID are kept.
            const int SchlageDeviceTypeID = 174;

            // The query joins SchlageDevice to FTItem on FTItemID and keeps rows with HomeServerID
            // 0. The column order matters because GenerateResults reads Name at index 0 and
            // CardTechEnforcement at index 1.
            string query = "select Name, CardTechEnforcement from SchlageDevice, FTItem where FTitem.ID =" +
                        $" FTItemID and FTitem.HomeServerID = 0 and FTitem.TypeID = {SchlageDeviceTypeID}";

            // On a schema without this column, the query is skipped and a zero-count None result
            // is returned.
            if (await DatabaseHelper.IsValidColumn("SchlageDevice", "CardTechEnforcement"))
            {
                return await DatabaseHelper.ExecuteQueryAndProcess(query, GenerateResults, true);
            }
            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader resultReader)
        {
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            List<string> insecureSchlageDoors = new();
            if (resultReader.HasRows)
            {
                while (await resultReader.ReadAsync())
                {
                    // Map CardTechEnforcement as enum Flags.
                    SchlageCardTechEnforcement cardTechEnum = (SchlageCardTechEnforcement)resultReader[1];

                    // Flag Schlage devices that have any insecure CardTechEnforcement options enabled
                    SchlageCardTechEnforcement flaggedCardTechOptions = SchlageCardTechEnforcement.MIFARE_CLASSIC
                        | SchlageCardTechEnforcement.OneTwoFive
                        | SchlageCardTechEnforcement.MAGSTRIPE;

                    // A device is flagged if at least one of the three bits is set. For example, a
                    // value with only MAGSTRIPE set gives a nonzero result and is flagged, while a
                    // value with none of the three bits gives zero and is not.
                    if ((cardTechEnum & flaggedCardTechOptions) != 0)
                    {
                        // Each flagged row adds its name, so two devices with the same name appear
                        // twice and are counted twice.
                        insecureSchlageDoors.Add((string)resultReader[0]);
                    }
                }
            }
            // One flagged device is enough to raise the severity from None to High.
            Severity severity = insecureSchlageDoors.Count == 0 ? Severity.None : Severity.High;

            if (insecureSchlageDoors.Count > 0)
            {
                recommendations.Add("Consider migrating to MIFARE DESFire, PIV or iClass, and disable MIFARE Classic, 125 and Magstripe support on readers.");
            }

            // Both entries are added even when nothing is flagged, giving a count of 0 and an
            // empty list.
            summary.Add("Number of Schlage doors allowing insecure card technologies", insecureSchlageDoors.Count);
            details.Add("Schlage doors allowing insecure card technologies", insecureSchlageDoors);

            // The flagged item count is the number of names collected.
            return new TestResult(insecureSchlageDoors.Count, severity, recommendations, summary, details);
        }
    }
}
