/*
 * Reports readers that do not accept MIFARE Plus cards, and HBUS readers that accept them without
 * the proximity check. Seltenor IV readers go through the shared ProcessReadersClass on the MIFARE
 * Plus bit. HBUS readers come from this class's own SQL, which also reads RequireProximityCheck.
 * ProcessHbusReadersWithProximitySetting keeps only the HBUS readers with a problem, and
 * DoTestAsync then splits them into two lists. A missing MIFARE Plus setting gives Low severity
 * and a missing proximity check gives Medium. The higher of the two becomes the test's severity,
 * and the issue count adds up all three lists.
 */
using System;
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
    /// Test Disabled Proximity Check or Mifare Plus Disabled
    /// Zalmelin recommended that Readers be configured to use proximity tests where possible.
    /// Zalmelin also require the use of modern card technology, and also allow the control software to manage
    /// any cards writes to the back DESFire applications. Zalmelin recommend MIFARE DESFire EV1 4k with AES.
    /// This test item checks if there are readers that have not been configured for MIFARE Plus or the proximity check detected
    /// by analyzing the Terminal Profile assigned to each Reader, or the card tech enforcement assigned at a site
    /// level through the Site workbench (check card tech settings).
    /// </summary>
    [TestID("02F8348C-8AA0-452E-9FC8-8B290F9CC6E6")]
    internal class ReaderMifarePlusTest : Test
    {
        public ReaderMifarePlusTest(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return "Reader Mifare Plus Test";
        }
        protected override Category GetCategory()
        {
            return Category.ExtendedUnknown;
        }

        protected override string GetDescription()
        {
            return "Checks for Readers that have disabled the proximity test. If any are found the test if flagged with the Medium Severity. " +
                "Also checks for disabled use of Mifare Plus card technology. If any are found, the test is flagged with Low Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            // Medium and Low can both apply at the same time. They are merged into one severity
            // further down.
            return new List<Severity> { Severity.None, Severity.Medium, Severity.Low };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // Missing and 0 stay in place when the database has no CardTechEnforcement column.
            ServerCardTechnologyOverrideOption siteOverrideValid = ServerCardTechnologyOverrideOption.Missing;
            int sitewideTechnology = 0;
            if (await DatabaseHelper.IsValidColumn("SingleValues", "CardTechEnforcement"))
            {
                siteOverrideValid = ServerCardTechnologyOverrideOption.Available;
                // This cast needs a non-null int from the query, otherwise it throws.
                sitewideTechnology = (int)await DatabaseHelper.ExecuteScalar("select CardTechEnforcement from SingleValues ");
            }
            // Decides whether the Seltenor IV query may read SiteItem.ConfigurationData.
            bool configColumnExists = await DatabaseHelper.IsValidColumn("SiteItem", "ConfigurationData");

            // Only Seltenor IV readers go through the shared processor here. HBUS readers are read
            // by this class's own query because it also needs the proximity setting.
            ProcessReadersClass processor = new ProcessReadersClass(ProcessReadersClass.CardTechBitOffset.MIFAREPLUS, 
                ReaderStatusToCollect.DisabledReaders, siteOverrideValid, sitewideTechnology, TestParams.Version, configColumnExists);
            string seltenorQuery;
            // Same four-way query choice as the other reader tests, driven by the override column
            // and ConfigurationData.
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

            // The query fills a four-column table variable. If HBusReaders has no
            // RequireProximityCheck column, a constant 0 is inserted, so every reader reads as
            // proximity check off. Both SELECTs are run as strings through EXEC so the batch still
            // compiles when the column is absent. Only readers that are not deleted and have
            // HomeServerID 0 are returned, ordered by name. Column order must match the positional
            // reads in ProcessHbusReadersWithProximitySetting.
            string proximityQuery = @"DECLARE @ReaderTable TABLE (id int, name varchar(max), cardtechenforcement int, requireproximitycheck bit)
IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE COLUMN_NAME = 'RequireProximityCheck' AND TABLE_NAME = 'HBusReaders')
	INSERT @ReaderTable EXEC('SELECT ft.ID, ft.Name, hr.CardTechEnforcement, hr.RequireProximityCheck
						FROM FTItem ft 
						INNER JOIN HBusReaders hr on hr.FTItemID = ft.ID
						INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
						WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0')
ELSE
	INSERT @ReaderTable EXEC('SELECT ft.ID, ft.Name, hr.CardTechEnforcement, 0
						FROM FTItem ft 
						INNER JOIN HBusReaders hr on hr.FTItemID = ft.ID
						INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
						WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0')
SELECT * FROM @ReaderTable
ORDER BY name";

            // The processor already drops readers that have both MIFARE Plus and the proximity
            // check enabled.
            var hbusReaders = (await DatabaseHelper.ExecuteQueryAndProcess(proximityQuery, ProcessHbusReadersWithProximitySetting))
                .ToList();
            var recommendations = new List<string>();
            var results = new Dictionary<string, object>();
            var resultDetails = new Dictionary<string, object>();

            var severity = Severity.None;

            // A reader with MIFARE Plus disabled is counted here only. This holds even if its
            // proximity check is also off.
            var hbusMissingMifarePlus = hbusReaders.Where(reader => reader.HasTechEnabled is false).ToList();
            // Readers with a NULL CardTechEnforcement arrive marked as enabled, so they can only
            // appear in this list.
            var hbusMissingProximity = hbusReaders.Where(reader => reader.HasTechEnabled && reader.HasProximityCheck is false).ToList();

            var severityMifarePlus = Severity.None;
            var severityProximity = Severity.None;
            // Low applies if any Seltenor IV reader was collected or any HBUS reader lacks MIFARE
            // Plus.
            if (seltenorReaders.Any() || hbusMissingMifarePlus.Any())
            {
                severityMifarePlus = Severity.Low;
                recommendations.Add("Consider enabling Mifare Plus on readers");
            }
            if (hbusMissingProximity.Any())
            {
                severityProximity = Severity.Medium;
                recommendations.Add("Gallageher recommends enabling the Mifare Plus proxmity check on all readers where possible");
            }
            // The > comparison uses Severity's underlying enum values. The merged result therefore
            // depends on how that enum orders Low and Medium.
            severity = severityMifarePlus > severityProximity ? severityMifarePlus : severityProximity;

            // For example, 1 Seltenor IV reader, 2 HBUS readers without MIFARE Plus and 3 without
            // proximity check give 6 issues. No reader is counted twice.
            var issueCount = seltenorReaders.Count + hbusMissingMifarePlus.Count + hbusMissingProximity.Count;

            // All three counts are always added, including zeros.
            results.Add("Number of Seltenor IV Readers with MIFARE Plus technology disabled",
                seltenorReaders.Count);
            results.Add("Number of HBUS Readers with MIFARE Plus technology disabled",
                hbusMissingMifarePlus.Count);
            results.Add("Number of HBUS Readers with MIFARE Plus technology enabled but no Proximity Check",
                hbusMissingProximity.Count);

            resultDetails.Add("Seltenor IV Readers with MIFARE Plus technology disabled", seltenorReaders);
            resultDetails.Add("HBUS Readers with MIFARE Plus technology disabled", hbusMissingMifarePlus);
            resultDetails.Add("HBUS Readers with MIFARE Plus technology enabled but no Proximity Check", hbusMissingProximity);
            return new TestResult(issueCount, severity, recommendations, results, resultDetails);
        }

        /// <summary>
        /// Columns are read by position: 0 id, 1 name, 2 CardTechEnforcement, 3 the proximity bit.
        /// Changing the column order in proximityQuery breaks these casts.
        /// </summary>
        private async Task<ICollection<HbusReader>> ProcessHbusReadersWithProximitySetting(System.Data.SqlClient.SqlDataReader hbusDataReader)
        {
            // An empty result set returns an empty list instead of null.
            ICollection<HbusReader> hbusReaders = new List<HbusReader>();
            if (hbusDataReader.HasRows)
            {
                while (await hbusDataReader.ReadAsync())
                {
                    // Id, name and the proximity bit are cast directly. A NULL in any of them
                    // throws instead of being skipped.
                    int id = (int)hbusDataReader[0];
                    string name = (string)hbusDataReader[1];
                    bool proximityCheckEnabled = (bool)hbusDataReader[3];
                    //the value of CardTechEnforcement in SqlDataReader is an int
                    if (hbusDataReader.IsDBNull(2))
                    {
                        // With no enforcement value, the reader is treated as enabled and added
                        // whatever its proximity setting. If its proximity check is on, it ends up
                        // in neither list.
                        hbusReaders.Add(new HbusReader(id, name, true, proximityCheckEnabled));
                    }
                    else
                    {
                        // Bit 2 carries the MIFARE Plus setting, and >> binds tighter than &. For
                        // example, 4 (binary 100) gives 1 and so true, while 3 (binary 011) gives
                        // 0 and so false.
                        bool hasTechEnabled = Convert.ToBoolean((int)hbusDataReader[2] >> 2 & 1);
                        // Only readers with at least one problem are kept.
                        if (hasTechEnabled is false || proximityCheckEnabled is false)
                        {
                            hbusReaders.Add(new HbusReader(id, name, hasTechEnabled, proximityCheckEnabled));
                        }
                    }
                }
            }
            return hbusReaders;
        }

        /// <summary>
        /// Extends the shared Reader with the two flags the split needs. The JSON names are the
        /// labels shown in the result details.
        /// </summary>
        private class HbusReader : ReaderTechHelpers.Reader
        {
            [Newtonsoft.Json.JsonProperty(PropertyName = "Has Tech Enabled")]
            public bool HasTechEnabled { get; }
            [Newtonsoft.Json.JsonProperty(PropertyName = "Proximity Check Enabled")]
            public bool HasProximityCheck { get; }
            public HbusReader(int id, string name, bool hasTechEnabled, bool proximityCheckEnabled) : base(id, name)
            {
                HasTechEnabled = hasTechEnabled;
                HasProximityCheck = proximityCheckEnabled;
            }
        }
    }
}
