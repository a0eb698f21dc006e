/*
 * Finds field devices whose parent chain never reaches the item tied to their alarm zone through
 * an AlarmZoneRelation row with RelationCode 8, which the query calls the zone's controller.
 * DoTestAsync passes the SQL text and GenerateResults to DatabaseHelper.ExecuteQueryAndProcess,
 * which runs the query and hands the open SqlDataReader to GenerateResults. That method reads each
 * row by position into a CrossControllerItem that nests an AlarmZone and its Controller, and the
 * resulting list becomes the details of the TestResult. Any returned row gives High severity; an
 * empty result gives None and no recommendation.
 */
using System.Collections.Generic;

using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using NLog;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.AlarmZone
{
    [TestID("05280324-C57D-4B6F-8407-F45C9CCE10F3")]
    internal class CrossControllerAlarmZonesTest : Test
    {
        public CrossControllerAlarmZonesTest(ITestParams testParams) : base(testParams) { }
        
        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for devices that are connected to a different Controller than their Alarm Zone. " +
                   "If any are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        #region QueryBuilder
        private string CrossControllerAlarmZonesQuery =>
                    $@"DECLARE @initialItems TABLE (
                                                            cDeviceId int not null PRIMARY KEY,
                                                            cParentId int,
                                                            oDeviceId int not null,
                                                            azId int not null,
                                                            azControllerId int not null
                                                        )
                                                        INSERT @initialItems 
                                                            SELECT fd.FTItemID as 'cDeviceId', fd.parentDeviceID as 'cParentId', fd.FTItemID as 'oDeviceId', 
                                                                    si.AlarmZoneID as 'azId', azr.RelatedItemID as 'azControllerId'
                                                            FROM FieldDevice fd
                                                            INNER JOIN SiteItem si on si.FTItemID = fd.FTItemID
                                                            INNER JOIN AlarmZoneRelation azr on azr.AlarmZoneID = si.AlarmZoneID
                                                            WHERE azr.RelationCode = 8; -- arBert
                                                        WITH CTE AS
                                                        (
                                                            SELECT * FROM @initialItems
                                                            UNION ALL
                                                            SELECT parent.FTItemID, parent.ParentDeviceID, child.oDeviceId, child.azId, child.azControllerId
                                                            FROM FieldDevice parent
                                                            INNER JOIN CTE child on child.cParentId = parent.FTItemID
                                                        )
                                                        SELECT it.oDeviceId, device.Name as 'oDeviceName', deviceType.NameKeyCode as 'oDeviceTypeCode', it.cParentId,
                                                               it.azId, alarm.Name as 'azName', it.azControllerId, parent.Name as 'azControllerName' 
                                                        FROM @InitialItems it 
                                                            INNER JOIN FTItem device on device.ID = it.cDeviceId
                                                            INNER JOIN FTItemType deviceType on device.TypeID = deviceType.ID
                                                            INNER JOIN FTItem parent on parent.ID = azControllerId
                                                            INNER JOIN FTItem alarm on alarm.ID = azId
                                                        WHERE it.oDeviceId NOT IN (SELECT cte.oDeviceId FROM CTE cte WHERE cte.cDeviceId = cte.azControllerId 
                                                                                   UNION 
                                                                                   SELECT cte.oDeviceId FROM CTE cte WHERE cte.cDeviceId IN
                                                                                            (SELECT ud.oDeviceId FROM @initialItems ud WHERE ud.cParentId IS NULL))
                                                        AND device.DeletionTime IS NULL AND device.HomeServerID = 0
                                                        ORDER BY alarm.Name, device.Name
                                                        OPTION (RECOMPILE)";
        #endregion

        protected override Task<TestResult> DoTestAsync()
        {
            // The final SELECT keeps only reported devices with no DeletionTime and HomeServerID
            // 0; ancestors and the zone are not filtered this way. It sorts by zone name, then
            // device name, and that order carries into the details list. The CTE runs under SQL
            // Server's default recursion limit of 100 levels, so a deeper or cyclic parent chain
            // aborts the query. OPTION (RECOMPILE) builds a fresh plan on each run.
            return DatabaseHelper.ExecuteQueryAndProcess(CrossControllerAlarmZonesQuery, GenerateResults);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader crossControllerItemsDataReader)
        {
            // Severity stays None unless the reader has rows. HasRows is checked before the first
            // ReadAsync, so severity and the single recommendation are set once rather than per
            // row.
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            var crossControllerItems = new List<CrossControllerItem>();
            if (crossControllerItemsDataReader.HasRows)
            {
                severity = Severity.High;
                recommendations.Add("Ensure devices are connected to their Alarm Zone's Controller.");

                // Columns are read by ordinal, so these indexes must stay in step with the final
                // SELECT: 0 is the device id, 1 its name, 2 the type code, and 4 to 7 the zone id,
                // zone name, controller id and controller name. The direct casts throw
                // InvalidCastException on a NULL or differently typed column.
                while (await crossControllerItemsDataReader.ReadAsync())
                {
                    var deviceId = (int)crossControllerItemsDataReader[0];
                    var deviceName = (string)crossControllerItemsDataReader[1];
                    // Column 2 is the type's NameKeyCode; GetTypeName turns it into the type
                    // string stored on the item.
                    var deviceType = CCNTResourceManager.Instance.GetTypeName((int)crossControllerItemsDataReader[2]);

                    var azID = (int)crossControllerItemsDataReader[4];
                    var azName = (string)crossControllerItemsDataReader[5];
                    var azControllerId = (int)crossControllerItemsDataReader[6];
                    var azControllerName = (string)crossControllerItemsDataReader[7];

                    // Each row builds new Controller and AlarmZone objects, so devices that share
                    // a zone carry separate, equal objects in the details.
                    var azController = new Controller(azControllerId, azControllerName);
                    var alarmZone = new AlarmZone(azID, azName, azController);

                    var crossControllerItem = new CrossControllerItem(deviceId, deviceName, deviceType, alarmZone);
                    crossControllerItems.Add(crossControllerItem);
                }
            }

            // The count, the summary entry and the TestResult's first argument all come from this
            // list, so they equal the number of rows read.
            var numberOfCrossControllerItems = crossControllerItems.Count;

            summary.Add("Number of Cross Controller Alarm Zone devices", crossControllerItems.Count);
            details.Add("Cross Controller Alarm Zone devices", crossControllerItems);

            return new TestResult(numberOfCrossControllerItems, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Adds the device's alarm zone to the id, name and type held by TypedItem; JsonProperty
        /// labels the nested zone "Alarm Zone" when the details are serialized.
        /// </summary>
        private class CrossControllerItem : TypedItem
        {
            [JsonProperty(PropertyName = "Alarm Zone")]
            public AlarmZone AlarmZone { get; private set; }

            public CrossControllerItem(int id, string name, string type, AlarmZone alarmZone) : base(id, name, type)
            {
                AlarmZone = alarmZone;
            }
        }

        /// <summary>
        /// Pairs the zone with the controller found by the query, which is serialized under "Homed
        /// Controller".
        /// </summary>
        private class AlarmZone : Item
        {
            [JsonProperty(PropertyName = "Homed Controller")]
            public Controller HomeController { get; private set; }

            public AlarmZone(int id, string name, Controller homeController) : base(id, name)
            {
                HomeController = homeController;
            }
        }

        private class Controller : Item
        {
            public Controller(int id, string name) : base(id, name)
            {
            }
        }
    }
}
