/*
 * Flags undeleted local PIV card types whose settings have certificate validation at registration
 * turned off. GetRunnability allows the test only when the PIV feature is licensed and the release
 * is 770 or later. DoTestAsync queries FTItem joined to PivCardTypeSettings for
 * RegEnableCertValidation = 0. GenerateResults lists each match and sets Medium severity when any
 * match exists.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Card
{
    /**
     * Does not have PIV Certificate Validated at Registration
     */
    [TestID("2D0713E0-781A-423E-8B27-B8D0D34B4BFD")]
    internal class PivCertificateValidationAtRegistrationTest : Test
    {
        public PivCertificateValidationAtRegistrationTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        public override string GetTestName()
        {
            return "PIV Certificate Validation at Registration Test";
        }

        protected override string GetDescription()
        {
            return "Checks for PIV Card Types that have not enabled certificate validation for PIV card registration. If any are found, the test is flagged with Medium Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.Medium };
        }

        public override TestRunnability GetRunnability()
        {
            // The license check comes before the base runnability. An unlicensed site is therefore
            // reported as VersionNotSupported whatever the base would have returned.
            if (!LicenseHelper.IsFeatureEnabled(CCFeature.PIV))
            {
                return TestRunnability.VersionNotSupported;
            }

            var runnability = base.GetRunnability();
            // Runs below release 770 are also reported as unsupported; any other
            // runnability from the base passes through unchanged.
            if (runnability == TestRunnability.Runnable && TestParams.Version.Release < 770)
            {
                return TestRunnability.VersionNotSupported;
            }
            return runnability;
        }

        protected override Task<TestResult> DoTestAsync()
        {
            // The query joins straight from FTItem to PivCardTypeSettings by FTItemID. Only items
            // that have PIV settings rows can match. Results are ordered by item name.
            return DatabaseHelper.ExecuteQueryAndProcess("SELECT ft.ID, ft.Name\r\n" +
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\tFROM FTItem ft\r\n" +
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\tINNER JOIN PivCardTypeSettings piv on ft.ID = piv.FTItemID\r\n" +
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\tWHERE piv.RegEnableCertValidation = 0 and ft.DeletionTime IS NULL AND ft.HomeServerID = 0 \r\n" +
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\tORDER BY ft.Name", GenerateResults, true);
        }

        private async Task<TestResult> GenerateResults(System.Data.SqlClient.SqlDataReader pivCardTypeSettingsDataReader)
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            List<PivCardType> pivCardTypes = new List<PivCardType>();
            // An empty reader leaves severity None, no recommendation and a count of 0. Any row
            // gives Medium and one recommendation.
            if (pivCardTypeSettingsDataReader.HasRows)
            {
                severity = Severity.Medium;
                recommendations.Add("If using PIV Card Types, enable certificate validation.");
                while (await pivCardTypeSettingsDataReader.ReadAsync())
                {
                    // Reads ID and Name by position, in the order the SELECT lists them.
                    int id = (int)pivCardTypeSettingsDataReader[0];
                    string name = (string)pivCardTypeSettingsDataReader[1];
                    pivCardTypes.Add(new PivCardType(id, name));
                }
            }

            // The count always equals the number of rows read, because every row is added.
            int numPivCardTypesWithoutRegCertValidation = pivCardTypes.Count;

            summary.Add("Number of PIV Card Types without certificate registration validation", pivCardTypes.Count);
            details.Add("PIV Card Types without certificate registration validation", pivCardTypes);

            return new TestResult(numPivCardTypesWithoutRegCertValidation, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Holds only the id and name of a flagged PIV card type. A list of these forms the details
        /// entry.
        /// </summary>
        private class PivCardType : Item
        {
            public PivCardType(int id, string name) : base(id, name)
            {
            }
        }
    }
}
