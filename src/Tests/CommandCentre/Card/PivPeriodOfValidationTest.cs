/*
 * Flags PIV card types whose certificate validation interval lies outside 0 to 12. GetRunnability
 * gates the test on the PIV license feature and the system release. DoTestAsync runs a query that
 * reads the older or newer settings table depending on the schema, and GenerateResults turns each
 * row into a PivCardType. A negative interval on any row gives High severity; otherwise any row
 * gives Medium.
 */
using System.Collections.Generic;

using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using NLog;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Card
{
    [TestID("71ECFB04-C5C6-4FDD-9CB0-6FD62FC97231")]
    internal class PivPeriodOfValidationTest : Test
    {
        public PivPeriodOfValidationTest(ITestParams testParams) : base(testParams) { }

        public override string GetTestName() => "PIV Period of Validation Test";

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for PIV Card Types that have set a Period of Validation of Never or 24 hours. " +
                   "If Never, the test is flagged with High Severity. If 24 hours, the test is flagged with Medium severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Medium, Severity.High };
        }

        public override TestRunnability GetRunnability()
        {
            // PIV Period of Validation is only available if PIV Card Types are available for configuration and
            // using a supported System version to ensure SHC results align to actual configuration 
            if (!LicenseHelper.IsFeatureEnabled(CCFeature.PIV))
                return TestRunnability.VersionNotSupported;
            
            // The order matters. The license check runs first and returns VersionNotSupported
            // without consulting the base. A base result other than Runnable passes through
            // unchanged, and a Runnable result is downgraded only when Release is below 710. For
            // example, Release 705 gives VersionNotSupported and Release 710 stays Runnable.
            var runnability = base.GetRunnability();
            if (runnability == TestRunnability.Runnable && this.TestParams.Version.Release < 710)
                return TestRunnability.VersionNotSupported;
            return runnability;
        }

        protected override Task<TestResult> DoTestAsync()
        {
            // 	The column 'CertValidationInterval' no longer exists in newer versions. 
            //  To retain backwards compatibility, we'll instead pull these values from a new table (PivCardCertValidationSettings).
            //  For value interpretation, 0-12 represents number of hours. A negative value represents Never.
            string query = $@"IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'PivCardTypeSettings' AND COLUMN_NAME = 'CertValidationInterval')
	              EXEC('SELECT ft.ID, ft.Name, piv.CertValidationInterval
						FROM FTItem ft
						INNER JOIN PivCardTypeSettings piv ON ft.ID = piv.FTItemID
						WHERE (piv.CertValidationInterval < 0 OR piv.CertValidationInterval > 12) AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0 
						ORDER BY ft.Name')
                  ELSE 
                  EXEC('SELECT ft.ID, ft.Name, piv.Interval
						FROM FTItem ft
						INNER JOIN PivCardCertValidationSettings piv ON ft.ID = piv.FTItemID
						WHERE (piv.Interval < 0 OR piv.Interval > 12) AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0 
						ORDER BY ft.Name')";

            return DatabaseHelper.ExecuteQueryAndProcess(query, GenerateResults);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader pivCardTypeSettingsDataReader)
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            List<PivCardType> pivCardTypes = new List<PivCardType>();
            if (pivCardTypeSettingsDataReader.HasRows)
            {
                // The recommendation is added once when any row exists. Every row read is kept, so
                // this matches the count check that sets severity.
                recommendations.Add("If using PIV Card Types, set the Period of Validation so it is 12 hours or less.");
                while (await pivCardTypeSettingsDataReader.ReadAsync())
                {
                    var id = (int)pivCardTypeSettingsDataReader[0];
                    var name = (string)pivCardTypeSettingsDataReader[1];
                    // Column 2 must hold an int; a NULL or another SQL type makes the cast throw.
                    var interval = (int)pivCardTypeSettingsDataReader[2];
                    pivCardTypes.Add(new PivCardType(id, name, interval));
                }
            }

            var numberOfPivCardTypes = pivCardTypes.Count;
            if(numberOfPivCardTypes > 0)
                severity = pivCardTypes.Exists(cardType => cardType.CertValidationInterval < 0) ? Severity.High : Severity.Medium;

            summary.Add("Number of PIV Card Types with a Period of Validation of Never or 24 hours setting", pivCardTypes.Count);
            details.Add("PIV Card Types with a Period of Validation of Never or 24 hours setting", pivCardTypes);

            return new TestResult(numberOfPivCardTypes, severity, recommendations, summary, details);
        }

        private class PivCardType : Item
        {
            /// <summary>
            /// Holds the raw interval, including negative values, and is serialized under this
            /// label.
            /// </summary>
            [JsonProperty(PropertyName = "Certificate Validation Interval")]
            public int CertValidationInterval { get; }

            public PivCardType(int id, string name, int interval) : base(id, name)
            {
                CertValidationInterval = interval;
            }
        }
    }
}
