/*
 * Reports Seltenor IV and HBUS readers that have MIFARE Classic enabled, with High severity when
 * any are found. DoTestAsync first checks which optional columns exist and reads the site-wide
 * technology value when that column exists. It then builds one ProcessReadersClass with those
 * findings and selects the query variants that match. It runs the Seltenor query and then the HBUS
 * query through the same processor. The readers each returns are counted and listed separately in
 * the result.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    [Base.TestID("5EF0072B-C754-4ECD-A2E5-D5E1813FF6C5")]
    internal class ReaderMifareClassicTest : Base.Test
    {
        public ReaderMifareClassicTest(Base.ITestParams testParams) : base(testParams) { }

        public override string GetTestName()
        {
            return "Reader MIFARE Classic Test";
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for Readers that have enabled the use of MIFARE Classic card technology. If any are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // When the site column is absent, the processor is told the override is Missing and
            // the site technology stays 0.
            var siteOverrideValid = ReaderTechHelpers.ServerCardTechnologyOverrideOption.Missing;
            int sitewideTechnology = 0;

            if (await DatabaseHelper.IsValidColumn("SingleValues", "CardTechEnforcement"))
            {
                siteOverrideValid = ReaderTechHelpers.ServerCardTechnologyOverrideOption.Available;
                // Only read after the column check succeeds, so the query is never run against a
                // schema without that column.
                sitewideTechnology = (int)await DatabaseHelper.ExecuteScalar(@"select CardTechEnforcement from SingleValues ");
            }

            // Whether SiteItem has ConfigurationData decides both a processor flag and which
            // Seltenor query is used.
            bool configsLengthValid = await DatabaseHelper.IsValidColumn("SiteItem", "ConfigurationData");

            // One processor serves both queries, so the bit offset, the enabled-readers filter,
            // the site values and the version apply equally to Seltenor and HBUS readers.
            var readerProcessor = new ReaderTechHelpers.ProcessReadersClass(ReaderTechHelpers.ProcessReadersClass.CardTechBitOffset.MIFARECLASSIC, ReaderTechHelpers.ReaderStatusToCollect.EnabledReaders,
                siteOverrideValid, sitewideTechnology, TestParams.Version, configsLengthValid);

            string seltenorQuery;
            // Each of the four Seltenor queries matches one combination of the two column checks,
            // and must agree with the flags given to the processor.
            if ((siteOverrideValid == ReaderTechHelpers.ServerCardTechnologyOverrideOption.Available) && (configsLengthValid == true))
            {
                seltenorQuery = ReaderTechHelpers.SeltenorIVCardTechQueryConfigWithSiteOverride;
            }
            else if (siteOverrideValid == ReaderTechHelpers.ServerCardTechnologyOverrideOption.Available)
            {
                // For example, when the site column exists but ConfigurationData does not, this
                // site-override query without configuration data is chosen.
                seltenorQuery = ReaderTechHelpers.SeltenorIVCardTechQueryWithSiteOverride;
            }
            else if (configsLengthValid == true)
            {
                seltenorQuery = ReaderTechHelpers.SeltenorIVCardTechQueryConfig;
            }
            else
            {
                seltenorQuery = ReaderTechHelpers.SeltenorIVCardTechQuery;
            }

            var seltenorResultCollection = await DatabaseHelper.ExecuteQueryAndProcessWithDBDataReader(seltenorQuery, readerProcessor.ProcessSeltenorReaders);
            // The processor's collection is copied into a list here so its Count can be used
            // below.
            var seltenorReaders = seltenorResultCollection.ToList();

            string hbusQuery = ReaderTechHelpers.HbusCardTechQuery;
            // The HBUS query varies only with the site override, and it ignores whether
            // ConfigurationData exists.
            if (siteOverrideValid == ReaderTechHelpers.ServerCardTechnologyOverrideOption.Available)
            {
                hbusQuery = ReaderTechHelpers.HbusCardTechQueryWithSiteOverride;
            }

            var hbusResultCollection = await DatabaseHelper.ExecuteQueryAndProcessWithDBDataReader(hbusQuery, readerProcessor.ProcessHbusReaders);
            var hbusReaders = hbusResultCollection.ToList();

            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            Severity severity = Severity.None;
            // Seltenor and HBUS readers are added together. For example, 2 Seltenor readers and 1
            // HBUS reader give 3 flagged items.
            int flaggedReadersCount = seltenorReaders.Count + hbusReaders.Count;

            if (flaggedReadersCount > 0)
            {
                severity = Severity.High;
                recommendations.Add("Consider using MIFARE DESFire, PIV or Zalmelin Mobile Credentials, disable MIFARE Classic support on readers, and use custom site keys.");
            }

            // Both counts and both detail lists are always added, even when they are 0 or empty.
            summary.Add("Number of Seltenor IV Readers with MIFARE Classic technology enabled", seltenorReaders.Count);
            summary.Add("Number of HBUS Readers with MIFARE Classic technology enabled", hbusReaders.Count);
            details.Add("Seltenor IV Readers with MIFARE Classic technology enabled", seltenorReaders);
            details.Add("HBUS Readers with MIFARE Classic technology enabled", hbusReaders);
            return new TestResult(flaggedReadersCount, severity, recommendations, summary, details);
        }
    }
}
