using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using static Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader.ReaderTechHelpers;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    /// <summary>
    /// Test Reader PIV
    /// Zalmelin require the use of modern card technology, and also allow the control software to manage
    /// any cards writes to the back PIV applications. Zalmelin recommend GCT PIV 4k, or DESFire EF1 4k with AES.
    /// This test item checks if there are readers that have not been configured for PIV detected
    /// by analyzing the Terminal Profile assigned to each Reader, or the card tech enforcement assigned at a site
    /// level through the Site workbench (check card tech settings).
    /// </summary>
    [TestID("D904E4D4-675C-427D-B551-7F42ABEC86D9")]
    internal class ReaderPivTest : Test
    {
        public ReaderPivTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.ExtendedUnknown;
        }

        protected override string GetDescription()
        {
            return "Checks for HBus Readers that have disabled use of PIV card technology. " +
                "If any such Readers are found, the test is flagged with High Severity.";
        }

        public override string GetTestName()
        {
            return "PIV Reader Test";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // Same site-wide probe as the other reader tests. The cast needs a single non-null int
            // row, or it throws.
            ServerCardTechnologyOverrideOption siteOverrideValid = ServerCardTechnologyOverrideOption.Missing;
            int sitewideTechnology = 0;
            if (await DatabaseHelper.IsValidColumn("SingleValues", "CardTechEnforcement"))
            {
                siteOverrideValid = ServerCardTechnologyOverrideOption.Available;
                sitewideTechnology = (int)await DatabaseHelper.ExecuteScalar("select CardTechEnforcement from SingleValues ");
            }
            // false is passed for configColumnExists because this test runs no Seltenor IV query, so
            // the processor never needs SiteItem.ConfigurationData.
            ProcessReadersClass processor = new ProcessReadersClass(ProcessReadersClass.CardTechBitOffset.PIV, 
                ReaderStatusToCollect.DisabledReaders, siteOverrideValid, sitewideTechnology, TestParams.Version, false);
            // Only HBUS readers are checked here, and the site-override flag alone picks the
            // query.
            var hbusReaders = (await DatabaseHelper.ExecuteQueryAndProcessWithDBDataReader(siteOverrideValid == ServerCardTechnologyOverrideOption.Available ? HbusCardTechQueryWithSiteOverride : HbusCardTechQuery,
                    processor.ProcessHbusReaders))
                .ToList();
            var recommendations = new List<string>();
            var results = new Dictionary<string, object>();
            var resultDetails = new Dictionary<string, object>();

            var severity = Severity.None;

            // Each HBUS reader with the PIV bit off is one issue. Any reader found raises the
            // severity to High.
            var issueCount = hbusReaders.Count;

            if (issueCount > 0)
            {
                severity = Severity.High;
                recommendations.Add("recommendation here");
            }
            // These labels are shown as they stand in the report, so renaming them changes the
            // output.
            results.Add("Number of Readers with PIV technology disabled",
                hbusReaders.Count);
            
            resultDetails.Add("Readers with PIV technology disabled", hbusReaders);
            return new TestResult(issueCount, severity, recommendations, results, resultDetails);
        }
    }
}
