/*
 * Finds readers that still accept 125kHz cards and reports them as High severity. It first checks
 * the database for a site-wide CardTechEnforcement value and for a SiteItem.ConfigurationData
 * column. Those two results set up a ProcessReadersClass on the 125k bit and choose one of four
 * Seltenor IV queries. The Seltenor IV and HBUS queries then run one after the other through the
 * same processor. Every reader the processor returns counts as one issue.
 */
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
    /// Test Reader 125k
    /// Zalmelin require the use of modern card technology, and also allow the control software to manage
    /// any cards writes to the back DESFire applications. Zalmelin recommend MIFARE DESFire EV1 4k with AES.
    /// This test item checks if there are readers that have 125k card technology enabled detected
    /// by analyzing the Terminal Profile assigned to each Reader, or the card tech enforcement assigned at a site
    /// level through the Site workbench (check card tech settings).
    /// </summary>
    [TestID("1ACE9278-27E9-4627-9103-50946C05F2DE")]
    class Reader125KTest : Test
    {
        public Reader125KTest(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return "Reader 125k Test";
        }
        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for Readers that have enabled the use of 125k card technology. " + 
                "If any are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // Missing and 0 are the values the processor receives when the database has no
            // CardTechEnforcement column, so no site-wide setting is applied.
            ServerCardTechnologyOverrideOption siteOverrideValid = ServerCardTechnologyOverrideOption.Missing;
            int sitewideTechnology = 0;
            if (await DatabaseHelper.IsValidColumn("SingleValues", "CardTechEnforcement"))
            {
                siteOverrideValid = ServerCardTechnologyOverrideOption.Available;
                // The unboxing cast only works if the query returns a non-null boxed int. No row,
                // a NULL or another numeric type throws here instead of falling back to 0.
                sitewideTechnology = (int)await DatabaseHelper.ExecuteScalar("select CardTechEnforcement from SingleValues ");
            }
            bool configColumnExists = await DatabaseHelper.IsValidColumn("SiteItem", "ConfigurationData");
            // EnabledReaders makes the processor collect readers that have the 125k bit set. The
            // DESFire, MIFARE Plus and PIV tests pass DisabledReaders instead.
            ProcessReadersClass processor = new ProcessReadersClass(ProcessReadersClass.CardTechBitOffset.MIFARE125, ReaderStatusToCollect.EnabledReaders, 
                siteOverrideValid, sitewideTechnology, TestParams.Version, configColumnExists);
            string seltenorQuery;
            // The two flags pick one of four query variants. For example, when the override column
            // exists but ConfigurationData does not, SeltenorIVCardTechQueryWithSiteOverride is
            // used.
            if(siteOverrideValid == ServerCardTechnologyOverrideOption.Available && configColumnExists)
            {
                seltenorQuery = SeltenorIVCardTechQueryConfigWithSiteOverride;
            }
            else if(siteOverrideValid == ServerCardTechnologyOverrideOption.Available)
            {
                seltenorQuery = SeltenorIVCardTechQueryWithSiteOverride;
            }
            else if(configColumnExists)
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
            // The HBUS query choice depends only on the site override, because ConfigurationData
            // is not part of either HBUS variant.
            var hbusReaders = (await DatabaseHelper.ExecuteQueryAndProcessWithDBDataReader(siteOverrideValid == ServerCardTechnologyOverrideOption.Available ? HbusCardTechQueryWithSiteOverride : HbusCardTechQuery,
                    processor.ProcessHbusReaders))
                .ToList();
            var recommendations = new List<string>();
            var results = new Dictionary<string, object>();
            var resultDetails = new Dictionary<string, object>();

            var severity = Severity.None;

            // For example, 2 Seltenor IV readers and 3 HBUS readers give an issue count of 5,
            // which raises the severity to High.
            var issueCount = seltenorReaders.Count + hbusReaders.Count;

            if (issueCount > 0)
            {
                severity = Severity.High;
                recommendations.Add("Consider using MIFARE DESFire, PIV or Zalmelin Mobile Credentials, disable 125k support on readers, and use custom site keys.");
            }
            // Both counts are added even when they are zero, so the result always has these two
            // keys.
            results.Add("Number of Seltenor IV Readers with 125kHz technology enabled",
                seltenorReaders.Count);
            results.Add("Number of HBUS Readers with 125kHz technology enabled",
                hbusReaders.Count);

            // The reader lists themselves go into the details, so each flagged reader is listed by
            // id and name.
            resultDetails.Add("Seltenor IV Readers with 125kHz technology enabled", seltenorReaders);
            resultDetails.Add("HBUS Readers with 125kHz technology enabled", hbusReaders);
            return new TestResult(issueCount, severity, recommendations, results, resultDetails);
        }
    }
}
