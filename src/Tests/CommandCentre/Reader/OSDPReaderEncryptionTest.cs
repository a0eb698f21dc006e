/*
 * Flags OSDP readers that do not use the encrypted secure channel. DoTestAsync first checks that
 * the UseSecureChannel column exists. If it does, it runs the reader query and passes the rows to
 * ProcessOSDPReaders, which keeps only readers whose flag is 0, and any such reader raises Medium
 * severity. If the column is absent, the whole installation is reported as one High-severity item
 * recommending an upgrade.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    [Base.TestID("BC55E192-513A-49A9-8341-F2F38FE793F6")]
    internal class OSDPReaderEncryptionTest : Base.Test
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private Utils.CommandCentreVersion ConfigDataLengthVersion
        {
            get
            {
                return new Utils.CommandCentreVersion(730, 0);
            }
        }

        public OSDPReaderEncryptionTest(Base.ITestParams testParams) : base(testParams) { }

        /// <summary>
        /// Carries only the id and name that the base Item holds, and is used as the detail entry
        /// for each unencrypted reader.
        /// </summary>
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
            return "Checks for OSDP readers that do not have the secure channel enabled. If any " +
                   "such Readers are found, the test is flagged with Medium Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            // High is only reachable through the branch where the column is missing.
            return new List<Severity> { Severity.None, Severity.Medium, Severity.High };
        }

        protected string OSDPSecureChannelQuery
        {
            get
            {
                // Returns every undeleted OSDP reader homed on server 0. Filtering on the flag
                // happens in ProcessOSDPReaders, not in SQL.
                return @"SELECT ft.ID, ft.Name, osdp.UseSecureChannel 
                                                        FROM FTItem ft 
                                                        INNER JOIN OSDPDevice osdp on osdp.FTItemID = ft.ID 
                                                        WHERE ft.DeletionTime IS NULL
                                                            AND ft.HomeServerID = 0
                                                        ORDER BY ft.Name";
            }
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // UseSecureChannel doesn't exist before OSDP encryption was introduced in CC 7.30
            if (await DatabaseHelper.IsValidColumn("OSDPDevice", "UseSecureChannel"))
            {
                // Collect all the OSDP readers which don't have encryption enabled
                ICollection<Reader> osdpReaders = await DatabaseHelper.ExecuteQueryAndProcess(OSDPSecureChannelQuery, ProcessOSDPReaders);

                if (osdpReaders.Count > 0)
                {
                    severity = Severity.Medium;
                    recommendations.Add("Consider enabling 'Encrypt communications' on all attached OSDP readers.");
                }

                summary.Add("Number of OSDP readers with encryption disabled", osdpReaders.Count);
                // Details are added even when the collection is empty, so the result always
                // carries the key.
                details.Add("OSDP Readers with encryption disabled", osdpReaders);
                return new TestResult(osdpReaders.Count, severity, recommendations, summary, details);
            }
            else // CC is not capable of OSDP encryption
            {
                severity = Severity.High;
                recommendations.Add("Consider upgrading CommandCentre to a version that supports OSDP encryption.");
                // Both the flagged count of 1 and the summary value of 1 represent the
                // installation as a whole, not any particular reader.
                summary.Add("OSDP encryption not available in this version of CommandCentre", 1);
                details.Add("OSDP readers are unable to be properly secured.", 0);
                return new TestResult(1, severity, recommendations, summary, details);
            }
        }

        /// <summary>
        /// Reads ID, Name and UseSecureChannel by position, matching the column order of
        /// OSDPSecureChannelQuery.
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
                    // Add all readers which don't have secure channel enabled
                    if ((int)osdpDataReader[2] == 0)
                        osdpReaders.Add(new Reader(id, name));
                }
            }

            return osdpReaders;
        }
    }
}
