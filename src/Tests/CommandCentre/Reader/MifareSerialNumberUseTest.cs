/*
 * Counts readers whose card data comes from the card serial number and rates the result High when
 * any are found. DoTestAsync first reads the global FastCSNMode flag. It then loads every HBUS
 * reader and, separately, only the flagged site-item readers, choosing between two queries by
 * whether SiteItem has a ConfigurationData column. With FastCSN on, every HBUS reader counts
 * regardless of its own setting, and with it off only those with the setting do. The two counts
 * are summed into the flagged count, and each kind's count and list go into the summary and
 * details.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    [TestID("B9C45052-5A70-4876-B0F9-F15091586DED")]
    class MifareSerialNumberUseTest : Test
    {
        /// <summary>
        /// Used only to note configuration blobs too short to hold the setting.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// When TestParams.Version compares below this value, ProcessSiteItemReadersConfig moves
        /// its read position ConfigDataOffset bytes further into the blob.
        /// </summary>
        private CommandCentreVersion ConfigDataLengthVersion { get { return new CommandCentreVersion(720); } }
        private int ConfigDataOffset { get { return 4; } }

        /// <summary>
        /// Carries each HBUS reader's own setting for filtering; JsonIgnore keeps that flag out of
        /// the JSON output of the details.
        /// </summary>
        private class HbusReader : Item
        {
            [JsonIgnore]
            public bool UsingMifareSerialNumber { get; }

            public HbusReader(int id, string name, bool usingMifareSerialNumber) : base(id, name) {
                UsingMifareSerialNumber = usingMifareSerialNumber;
            }
        }

        /// <summary>
        /// Created only for readers already found to use the serial number, so no flag is stored.
        /// </summary>
        private class SiteItemReader : Item
        {
            public SiteItemReader(int id, string name) : base(id, name) {}
        }

        public MifareSerialNumberUseTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        public override string GetTestName()
        {
            return "MIFARE Serial Number Use Test";
        }

        protected override string GetDescription()
        {
            return "Checks Readers that use MIFARE Serial Number as Card Data. If any are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.High };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            var summary = new Dictionary<string, object>();
            var details = new Dictionary<string, object>();

            // Read before the reader queries because it decides below whether HBUS readers are
            // filtered by their own setting.
            var hasFastCSNEnabled = await HasFastCSNEnabled();

            // Loads all non-deleted HBUS readers with HomeServerID 0 that appear in HBUSDevices,
            // unfiltered, because filtering depends on FastCSN.
            var allHbusReaders = await DatabaseHelper.ExecuteQueryAndProcess(
                   @"SELECT ft.ID, ft.Name, hr.UseMifareCardSerialNumber
							FROM FTItem ft 
							INNER JOIN HBusReaders hr on hr.FTItemID = ft.ID
							INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
							WHERE ft.ID in (SELECT FTItemID FROM HBUSDevices)  
							AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
							ORDER BY ft.Name",ProcessHbusReaders
                );

            // When SiteItem has a ConfigurationData column, the serial-number setting is parsed
            // from that blob. Otherwise it is read from the UseMifareCardSerialNumber column of
            // SeltenorIVReader. Both processors return only readers that are already flagged.
            var seltenorReaders = (await DatabaseHelper.IsValidColumn("SiteItem", "ConfigurationData")) ?
                (await DatabaseHelper.ExecuteQueryAndProcess(
                       @"SELECT ft.ID, ft.Name, ft.TypeID, si.ConfigurationData 
							FROM SiteItem si
							INNER JOIN FTItem ft on si.FTItemID = ft.ID
							INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
							WHERE ft.TypeID in (39,49) AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
							ORDER BY ft.Name", ProcessSiteItemReadersConfig
                       ))
            .ToList() :
            (await DatabaseHelper.ExecuteQueryAndProcess(
                    @"SELECT ft.ID, ft.Name, cr.UseMifareCardSerialNumber
							FROM SeltenorIVReader cr
							INNER JOIN FTItem ft on cr.FTItemID = ft.ID
							INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
							WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0
							ORDER BY ft.Name", ProcessSiteItemReaders
                    ))
          .ToList();

            // With FastCSN on, the unfiltered list is used as is. Five HBUS readers, two of them
            // set to use the serial number, count as 5 with FastCSN on and as 2 with it off.
            var hbusReadersWithMifareSerialNumber = !hasFastCSNEnabled ?
                   allHbusReaders.Where(reader => reader.UsingMifareSerialNumber).ToList()
                 : allHbusReaders;

            // HBUS and Seltenor readers are added together. One flagged reader of either kind makes
            // the result High.
            var flaggedReadersCount = hbusReadersWithMifareSerialNumber.Count + seltenorReaders.Count;

            if (flaggedReadersCount > 0)
            {
                severity = Severity.High;
                recommendations.Add("Use cards encoded with Zalmelin data and disable 'Use MIFARE serial number as card data' on Readers.");
            }

            summary.Add("Number of Seltenor IV Readers using MIFARE Serial Number as Card Data", seltenorReaders.Count);
            summary.Add("Number of HBUS Readers using MIFARE Serial Number as Card Data", hbusReadersWithMifareSerialNumber.Count);
            details.Add("FastCSN Enabled", hasFastCSNEnabled);
            details.Add("Seltenor IV Readers using MIFARE Serial Number as Card Data", seltenorReaders);
            details.Add("HBUS Readers using MIFARE Serial Number as Card Data", hbusReadersWithMifareSerialNumber);

            return new TestResult(flaggedReadersCount, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Maps each row to an HbusReader. The third column is read as an int, and any nonzero
        /// value means the serial number is used. No rows give an empty list.
        /// </summary>
        private async Task<ICollection<HbusReader>> ProcessHbusReaders(SqlDataReader hbusDataReader)
        {
            var hbusReaders = new List<HbusReader>();
            if (hbusDataReader.HasRows)
            {
                while (await hbusDataReader.ReadAsync())
                {
                    var id = (int)hbusDataReader[0];
                    var name = (string?)hbusDataReader[1];
                    var usingMifareSerialNumber = (int)hbusDataReader[2] != 0;

                    hbusReaders.Add(new HbusReader(id, name, usingMifareSerialNumber));
                }
            }

            return hbusReaders;
        }

        /// <summary>
        /// Used when SiteItem has no ConfigurationData column. The third column is cast to bool,
        /// and only readers where it is true are returned, so callers receive flagged readers only.
        /// </summary>
        private async Task<ICollection<SiteItemReader>> ProcessSiteItemReaders(SqlDataReader seltenorDataReader)
        {
            var siteItemReaders = new List<SiteItemReader>();
            if (seltenorDataReader.HasRows)
            {
                while (await seltenorDataReader.ReadAsync())
                {
                    var id = (int)seltenorDataReader[0];
                    var name = (string?)seltenorDataReader[1];

                    var usingSiteItemSerialNumber = (bool)seltenorDataReader[2];

                    if (usingSiteItemSerialNumber)
                    {
                        siteItemReaders.Add(new SiteItemReader(id, name));
                    }
                }
            }

            return siteItemReaders;
        }

        /// <summary>
        /// Used when SiteItem.ConfigurationData exists. Rows with a NULL blob are skipped and never
        /// flagged.
        /// </summary>
        private async Task<ICollection<SiteItemReader>> ProcessSiteItemReadersConfig(SqlDataReader seltenorDataReader)
        {
            var siteItemReaders = new List<SiteItemReader>();

            if (seltenorDataReader.HasRows)
            {
                while (await seltenorDataReader.ReadAsync())
                {
                    var id = (int)seltenorDataReader[0];
                    var name = (string?)seltenorDataReader[1];
                    var typeId = (int)seltenorDataReader[2];
                    const int CODE_ACCESS_DEVICE = 49;
                    // Type 49 starts from base offset 11, and every other type starts from 19; the
                    // query admits only types 39 and 49.
                    var configurationDataOffset = typeId == CODE_ACCESS_DEVICE ? 11 : 19; //Code Access Reader devices have different offsets

                    if (!seltenorDataReader.IsDBNull(3))
                    {
                        var configurationData = (byte[]?)seltenorDataReader[3];

                        // For a type-39 reader on a version below ConfigDataLengthVersion,
                        // mifareOffset is 19 + 4 = 23. On that version or later it stays 19.
                        var updatedOffset = TestParams.Version < ConfigDataLengthVersion ? ConfigDataOffset : 0;
                        var mifareOffset = configurationDataOffset + updatedOffset;

                        // mifareOffset is the highest of the four bytes read, so the blob must be
                        // longer than it. With offset 23, a blob of 23 bytes or fewer is only
                        // logged and the reader is not flagged. The lowest byte read, mifareOffset
                        // - 3, is at least 8, so it cannot go negative.
                        if (configurationData.Length <= mifareOffset)
                        {
                            logger.Debug($"Configuration data too short for id: {id}, name: {name}");
                        }
                        else if (Convert.ToBoolean((configurationData[mifareOffset] << 24) |
                                                   (configurationData[mifareOffset - 1] << 16) |
                                                   (configurationData[mifareOffset - 2] << 8) |
                                                   (configurationData[mifareOffset - 3])))
                        {
                            // Reached when the four bytes ending at mifareOffset, lowest address
                            // as least significant, form a nonzero int. Bytes 01 00 00 00 give 1
                            // and flag the reader, while four zero bytes do not.
                            siteItemReaders.Add(new SiteItemReader(id, name));
                        }
                    }
                }
            }

            return siteItemReaders;
        }

        /// <summary>
        /// Returns false when SingleValues lacks a FastCSNMode column, by selecting the single 0
        /// row of a table variable. Otherwise the real select runs through EXEC, so the batch still
        /// compiles when the column is absent.
        /// </summary>
        private async Task<bool> HasFastCSNEnabled()
        {
            string query = @"DECLARE @FastCSNTable TABLE (fastCSN bit)
INSERT INTO @FastCSNTable VALUES(0)
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'SingleValues' AND COLUMN_NAME = 'FastCSNMode')

	SELECT * FROM @FastCSNTable
ELSE
	EXEC(N'SELECT FastCSNMode FROM SingleValues')";
            return Convert.ToBoolean(await DatabaseHelper.ExecuteScalar(query));
        }
    }
}
