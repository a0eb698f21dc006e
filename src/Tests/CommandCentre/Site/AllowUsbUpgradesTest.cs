/*
 * Flags USB upgrades as a Medium risk, checking first at server level and then per controller.
 * DoTestAsync reads the server-wide AllowUSBUpgrades value. Only when that value is off does it
 * query controllers that override the site USB defaults and allow upgrades themselves, mapping the
 * rows through GetControllers. The server setting alone yields one flagged item, while the
 * controller path flags one item per controller found.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    [TestID("51955A57-9F98-4E17-B26B-9022CFA28F3E")]
    internal class AllowUsbUpgradesTest : Test
    {
        public AllowUsbUpgradesTest(ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks whether USB Upgrades has been enabled on the server. If so, the test is flagged with Medium Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>
            {
                Severity.None,
                Severity.Medium
            };
        }

        public override string GetTestName()
        {
            return "Allow USB Upgrades Test";
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            int flaggedItemCount = 0;
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            bool allowsUsbUpgrades = Convert.ToBoolean(await DatabaseHelper.ExecuteScalar("SELECT AllowUSBUpgrades FROM SingleValues", true));

            // When the server setting is on, the controller query is skipped entirely. The details
            // then name only the server setting, and the flagged count is 1 however many
            // controllers allow upgrades.
            if (allowsUsbUpgrades)
            {
                severity = Severity.Medium;
                recommendations.Add("Disable USB Upgrades.");
                flaggedItemCount = 1;
                details.Add("Server Settings > Software > Perform upgrades via USB enabled", allowsUsbUpgrades);
            }
            else
            {
                // Selects non-deleted controllers with HomeServerID 0 whose UseSiteUSBDefaults is
                // 0 and whose own AllowUSBUpgrades is nonzero. Controllers that follow the site
                // defaults are not listed, because the site value is already known to be off in
                // this branch.
                IReadOnlyList<Item> controllersWithUsbUpgradesEnabled = await DatabaseHelper.ExecuteQueryAndProcess<IReadOnlyList<Item>>(@"
SELECT ft.ID, ft.Name
FROM Bert b
	INNER JOIN FTItem ft ON ft.ID = b.FTItemID
WHERE 
	ft.DeletionTime IS NULL AND ft.HomeServerID = 0
	AND b.UseSiteUSBDefaults = 0
	AND b.AllowUSBUpgrades != 0", GetControllers, true);

                // With the server setting off and three matching controllers, severity becomes
                // Medium and the flagged count is 3. With no matching controllers, the result
                // stays None with a count of 0 and no details.
                if (controllersWithUsbUpgradesEnabled.Count != 0)
                {
                    severity = Severity.Medium;
                    recommendations.Add("Disable USB Upgrades.");
                    flaggedItemCount = controllersWithUsbUpgradesEnabled.Count;
                    details.Add("Controllers with 'Perform Upgrades via USB' enabled", controllersWithUsbUpgradesEnabled);
                }
            }

            summary.Add("Server Upgrades via USB enabled", allowsUsbUpgrades);
            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Returns a List&lt;ControllerItem&gt; as IReadOnlyList&lt;Item&gt;, which compiles
        /// because IReadOnlyList&lt;T&gt; is covariant. A NULL ID or name makes the cast throw, and
        /// an empty result set gives an empty list.
        /// </summary>
        private async Task<IReadOnlyList<Item>> GetControllers(SqlDataReader controllerDataReader)
        {
            List<ControllerItem> controllersWithallowedUsbUpgrades = new List<ControllerItem>();

            if (controllerDataReader.HasRows)
            {
                while (await controllerDataReader.ReadAsync())
                {
                    int controllerID = (int)controllerDataReader[0];
                    string controllerName = (string)controllerDataReader[1];

                    controllersWithallowedUsbUpgrades.Add(new ControllerItem(controllerID, controllerName));
                }
            }

            return controllersWithallowedUsbUpgrades;
        }

        private class ControllerItem : Item
        {
            public ControllerItem(int id, string name) : base(id, name) { }
        }
    }
}
