/*
 * Flags Controllers configured for dial-up, at High severity. GetRunnability stops the test on
 * releases of 850 and later, so DoTestAsync only runs on older versions. DoTestAsync checks that
 * SiteItem.ConfigurationData exists, runs one query, and passes its reader to
 * ControllersWithDialup, which turns the rows into a list of names. The list length becomes the
 * flagged count. A non-empty list sets High severity, adds a VPN recommendation and stores the
 * names in details, and the summary count is written even when it is zero.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller
{
    /// <summary>
    /// Determines whether Controllers are configured to use SMS, PSTN and GSM communications
    /// </summary>
    [TestID("28CECA1F-FA8A-4F55-B449-A8CA7D3C468C")]
    class ControllersConfiguredForDialupTest : Test
    {
        /// <summary>
        /// Constructor with injected test parameters
        /// </summary>
        /// <param name="testParams">The test parameters</param>
        public ControllersConfiguredForDialupTest(ITestParams testParams)
            : base(testParams)
        {
        }

        /// <inheritdoc/>
        protected override Category GetCategory()
            => Category.Configuration;

        /// <inheritdoc/>
        public override string GetTestName()
            => "Controllers Configured for Dial-Up Test";

        /// <inheritdoc/>
        protected override string GetDescription()
            => "Checks for Controllers connecting via Dial-Up. If any are found, the test is flagged with High Severity.";


        /// <inheritdoc />
        public override TestRunnability GetRunnability()
        {
            // The base result is kept unless it is Runnable; in that case the release decides. For
            // example, 840 stays Runnable, while 850 or 860 returns VersionNotSupported.
            var runnability = base.GetRunnability();
            if (runnability == TestRunnability.Runnable && TestParams.Version.Release >= 850)
                return TestRunnability.VersionNotSupported;

            return runnability;
        }

        /// <inheritdoc/>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
            => new List<Severity>()
            {
                Severity.None,
				Severity.High
            };

        /// <inheritdoc/>
        protected override async Task<TestResult> DoTestAsync()
        {
            int flaggedItemCount = 0;
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // The query filters on SiteItem.ConfigurationData, so if the column is absent no query
            // runs and the test reports zero flagged Controllers with Severity.None.
            if ((await DatabaseHelper.IsValidColumn("SiteItem", "ConfigurationData")))
            {
                // Both bounds on the raw ConfigurationData bytes are exclusive, and only
                // non-deleted items of type 117 are kept; names come back sorted, so the details
                // list reads alphabetically.
                var result = await DatabaseHelper.ExecuteQueryAndProcess(@"SELECT FTItem.Name FROM SiteItem
                    INNER JOIN FTItem ON FTItem.ID = SiteItem.FTItemID
                    WHERE SiteItem.ConfigurationData > 0x01 and SiteItem.ConfigurationData < 0x02
                    AND DeletionTime is null
                    AND FTItem.typeid = 117
                    ORDER BY FTItem.Name",
                    ControllersWithDialup, true);
                if (result.Count != 0)
                {
                    severity = Severity.High;
                    recommendations.Add("Use a site-to-site VPN if possible. Otherwise, consider other networking alternatives.");
                    details.Add("Controllers configured for Dial-Up", result);
                    flaggedItemCount = result.Count;
                }
            }

            summary.Add("Number of Controllers configured for Dial-Up", flaggedItemCount);
            return new(flaggedItemCount, severity, recommendations, summary, details);
        }

        private async Task<List<string>> ControllersWithDialup(SqlDataReader resultsDataReader)
        {
            // Collects the first column of each row as a string and keeps the sorted query order;
            // no rows gives an empty list and an unflagged result.
            var controllers = new List<string>();
            if (resultsDataReader.HasRows)
            {
                while (await resultsDataReader.ReadAsync())
                {
                    var controller = (string)(resultsDataReader[0]);
                    controllers.Add(controller);
                }
            }
            return controllers;
        }
    }
}
