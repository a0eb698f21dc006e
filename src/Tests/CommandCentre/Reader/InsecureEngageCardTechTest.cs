/*
 * Flags doors whose PermittedCardTechnologies value is anything other than 1 and reports their
 * item names. DoTestAsync runs the query only when DatabaseHelper.IsValidColumn accepts
 * EngageDoor.FTItemID. It then hands the open reader to GenerateResults, which builds the
 * TestResult. When the column check fails, the test returns zero flagged items and severity None.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    [TestID("25A9B068-50B0-4EA4-9E02-CB748EDB06DF")]
    class InsecureEngageCardTechTest : Test
    {
        public InsecureEngageCardTechTest(ITestParams testParams) : base(testParams) { }

        public override string GetTestName()
        {
            return "Engage series Card Technology Test";
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for Engage series readers that have enabled the use of insecure card technologies. If any are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.High };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            var flaggedItemCount = 0;
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            var summary = new Dictionary<string, object>();
            var details = new Dictionary<string, object>();

            if (await DatabaseHelper.IsValidColumn("EngageDoor", "FTItemID"))
            {
                // A value of 3 is flagged and a value of 1 is not. A NULL value never satisfies !=
                // in SQL, so such doors are not flagged either.
                var engageSecureCardTechTestId = 1;
                return await DatabaseHelper.ExecuteQueryAndProcess($"SELECT Name FROM FTItem WHERE ID IN (SELECT FTItemID FROM EngageDoor WHERE PermittedCardTechnologies != {engageSecureCardTechTestId})",
                    GenerateResults);
            }
            // Reached only when the column check fails, giving a count of 0, severity None and
            // empty collections.
            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Reads only the Name column of each matched row. The recommendation is added once, before
        /// reading, if the reader has any rows. Severity is High exactly when at least one name was
        /// collected, so two matched doors give a count of 2 and High.
        /// </summary>
        private async Task<TestResult> GenerateResults(SqlDataReader engageCardTypeSettingsDataReader)
        {
            ICollection<string> recommendations = new List<string>();
            var summary = new Dictionary<string, object>();
            var details = new Dictionary<string, object>();

            var engageReadersWithInsecureCardTech = new List<string>();

            if (engageCardTypeSettingsDataReader.HasRows)
            {
                recommendations.Add("Consider migrating to MIFARE DESFire, disable MIFARE Classic and 125 support on readers.");
                while (await engageCardTypeSettingsDataReader.ReadAsync())
                {
                    var readerName = (string?)engageCardTypeSettingsDataReader[0];
                    engageReadersWithInsecureCardTech.Add(readerName);
                }
            }

            var flaggedReadersWithInsecureCardTech = engageReadersWithInsecureCardTech.Count;
            var severity = engageReadersWithInsecureCardTech.Count > 0 ? Severity.High : Severity.None;
            summary.Add("Number of Engage Readers configured to use insecure Card Technologies", engageReadersWithInsecureCardTech.Count);
            // The names keep the row order of the query, which has no ORDER BY, so that order is
            // not fixed.
            details.Add("Engage Readers configured to use insecure Card Technologies", engageReadersWithInsecureCardTech);

            return new TestResult(flaggedReadersWithInsecureCardTech, severity, recommendations, summary, details);
        }
    }
}
