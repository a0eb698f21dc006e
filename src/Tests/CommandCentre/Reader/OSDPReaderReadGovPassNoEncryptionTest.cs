/*
 * Flags OSDP readers that are set to read GovPass credentials but do not use the encrypted secure
 * channel. GetRunnability blocks the test when the GovPass feature is not licensed, and otherwise
 * defers to the base, with release 900 as the minimum version. The SQL query does all the
 * filtering, so ProcessOSDPReaders only turns each returned row into a Reader. Any match raises
 * High severity.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Data.SqlClient;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    [Base.TestID("391997E7-C900-45A9-92ED-E5265AD1EBAC")]
    internal class OSDPReaderReadGovPassNoEncryptionTest : Base.Test
    {
        public OSDPReaderReadGovPassNoEncryptionTest(Base.ITestParams testParams) : base(testParams) { }

        public override string GetTestName()
        {
            return "Unencrypted OSDP Readers accepting GovPass credential reads";
        }

        protected class Reader : Item
        {
            public Reader(int id, string name) : base(id, name)
            {
            }
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for OSDP readers which are configured to read GovPass credentials that do not have the secure channel enabled. If any " +
                   "such Readers are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        /// <summary>
        /// Sets release 900 as the lowest version this test reports as supported.
        /// </summary>
        protected override CommandCentreVersion MinimumSupportedVersion { get { return new CommandCentreVersion(900, 0); } }

        public override Base.TestRunnability GetRunnability()
        {
            // The license check comes before the base check, so an unlicensed site gets
            // VersionNotSupported even on a supported version.
            if (!LicenseHelper.IsFeatureEnabled(CCFeature.GovPass))
                return Base.TestRunnability.VersionNotSupported;

            return base.GetRunnability();
        }

        private static string OSDPSecureChannelQuery
        {
            get
            {
                // Rows are filtered in SQL. Because NULL <> 1 is not true in SQL, a device whose
                // UseSecureChannel is NULL is not returned. Both ReadGovPass = 1 and a channel
                // value other than 1 must hold.
                return @"SELECT ft.ID, ft.Name
                                                          FROM FTItem ft 
                                                          INNER JOIN OSDPDevice osdp on osdp.FTItemID = ft.ID 
                                                          WHERE ft.DeletionTime IS NULL
                                                              AND ft.HomeServerID = 0
                                                              AND osdp.UseSecureChannel <> 1
                                                              AND osdp.ReadGovPass = 1
                                                          ORDER BY ft.Name";
            }
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Collect all the OSDP readers which don't have encryption enabled
            ICollection<Reader> osdpReaders = await DatabaseHelper.ExecuteQueryAndProcess(OSDPSecureChannelQuery, ProcessOSDPReaders);

            // A single matching reader is enough for High severity, and no Medium tier applies
            // here.
            if (osdpReaders.Count > 0)
            {
                severity = Severity.High;
                recommendations.Add("Enable 'Encrypt communications' on all attached OSDP readers.");
            }

            summary.Add("Number of OSDP readers with encryption disabled and configured to read GovPass credentials", osdpReaders.Count);
            // The details entry is added even when the list is empty.
            details.Add("OSDP Readers with encryption disabled and configured to read GovPass credentials", osdpReaders);
            return new TestResult(osdpReaders.Count, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Every row is already a flagged reader, so each one is added without further checks.
        /// </summary>
        protected async Task<ICollection<Reader>> ProcessOSDPReaders(SqlDataReader osdpDataReader)
        {
            ICollection<Reader> osdpReaders = new List<Reader>();
            if (osdpDataReader.HasRows)
            {
                while (await osdpDataReader.ReadAsync())
                {
                    int id = (int)osdpDataReader[0];
                    string name = (string)osdpDataReader[1];
                    osdpReaders.Add(new Reader(id, name));
                }
            }

            return osdpReaders;
        }
    }
}
