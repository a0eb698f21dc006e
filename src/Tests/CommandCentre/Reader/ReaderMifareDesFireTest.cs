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
    /// Test Reader MIFARE Desfire
    /// Zalmelin require the use of modern card technology, and also allow the control software to manage
    /// any cards writes to the back DESFire applications. Zalmelin recommend MIFARE DESFire EV1 4k with AES.
    /// This test item checks if there are readers that have not been configured for MIFARE DESFire detected
    /// by analyzing the Terminal Profile assigned to each Reader, or the card tech enforcement assigned at a site
    /// level through the Site workbench (check card tech settings).
    /// </summary>
    [TestID("17B7A9B2-0EA2-4761-846D-DDA8ECFC3F0C")]
    class ReaderMifareDesfireTest : Test
    {
        public ReaderMifareDesfireTest(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return "Reader MIFARE Desfire Test";
        }
        protected override Category GetCategory()
        {
            return Category.ExtendedUnknown;
        }

        protected override string GetDescription()
        {
            return "Checks for Readers that have disabled use of MIFARE Desfire card technology. " +
                "If any such Readers are found, the test is flagged with Medium Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Medium };
        }

        /// <summary>
        /// Probes the schema before querying, so one test runs against databases with or without
        /// the site-wide card tech column. Without it, the site override is reported as Missing and
        /// the site-wide value stays 0.
        /// </summary>
        protected override async Task<TestResult> DoTestAsync()
        {
            ServerCardTechnologyOverrideOption siteOverrideValid = ServerCardTechnologyOverrideOption.Missing;
            int sitewideTechnology = 0;
            if (await DatabaseHelper.IsValidColumn("SingleValues", "CardTechEnforcement"))
            {
                siteOverrideValid = ServerCardTechnologyOverrideOption.Available;
                // The unboxing cast needs the query to return one non-null int. No row, a NULL or
                // another numeric type throws instead of falling back to 0.
                sitewideTechnology = (int)await DatabaseHelper.ExecuteScalar("select CardTechEnforcement from SingleValues ");
            }
            // This decides whether the Seltenor IV query may read SiteItem.ConfigurationData, which
            // it can only do when the column exists.
            bool configColumnExists = await DatabaseHelper.IsValidColumn("SiteItem", "ConfigurationData");
            
            // DisabledReaders makes the processor collect readers where the DESFire bit is off.
            // The same schema flags go to the processor so it reads the columns the chosen query
            // returns.
            ProcessReadersClass processor = new ProcessReadersClass(ProcessReadersClass.CardTechBitOffset.DESFIRE, ReaderStatusToCollect.DisabledReaders, siteOverrideValid, sitewideTechnology, TestParams.Version, configColumnExists);
            string seltenorQuery;
            // The four branches cover every combination of the two schema flags. Each query must
            // return the columns the processor expects for that combination.
            if (siteOverrideValid == ServerCardTechnologyOverrideOption.Available && configColumnExists)
            {
                seltenorQuery = SeltenorIVCardTechQueryConfigWithSiteOverride;
            }
            else if (siteOverrideValid == ServerCardTechnologyOverrideOption.Available)
            {
                seltenorQuery = SeltenorIVCardTechQueryWithSiteOverride;
            }
            else if (configColumnExists)
            {
                seltenorQuery = SeltenorIVCardTechQueryConfig;
            }
            else
            {
                seltenorQuery = SeltenorIVCardTechQuery;
            }

            var seltenorReaders = (await DatabaseHelper.ExecuteQueryAndProcessWithDBDataReader(seltenorQuery,
                    processor.ProcessSeltenorReaders))
                .ToList();
            // HBUS readers use only the site-override flag, as the config column has no bearing on
            // their query.
            var hbusReaders = (await DatabaseHelper.ExecuteQueryAndProcessWithDBDataReader(siteOverrideValid == ServerCardTechnologyOverrideOption.Available ? HbusCardTechQueryWithSiteOverride : HbusCardTechQuery,
                    processor.ProcessHbusReaders))
                .ToList();
            var recommendations = new List<string>();
            var results = new Dictionary<string, object>();
            var resultDetails = new Dictionary<string, object>();

            var severity = Severity.None;
            // Each Seltenor IV or HBUS reader found counts as one issue, so the count is the total
            // number of readers listed below.
            var issueCount = seltenorReaders.Count + hbusReaders.Count;

            if (issueCount > 0)
            {
                severity = Severity.Medium;
                recommendations.Add("Recommendation here");
            }

            // The results and resultDetails keys are shown as labels, so changing their text
            // changes the report.
            results.Add("Number of Seltenor IV Readers with MIFARE Desfire EV1/EV2 technology disabled",
                seltenorReaders.Count);
            results.Add("Number of HBUS Readers with MIFARE Desfire EV1/EV2 technology disabled",
                hbusReaders.Count);
            
            resultDetails.Add("Seltenor IV Readers with MIFARE Desfire EV1/EV2 technology disabled", seltenorReaders);
            resultDetails.Add("HBUS Readers with MIFARE Desfire EV1/EV2 technology disabled", hbusReaders);
            return new TestResult(issueCount, severity, recommendations, results, resultDetails);
        }
    }
}
