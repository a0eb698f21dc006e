/*
 * Shared base for the alarm-zone tests: GetQuery builds SQL for undeleted site items with no alarm
 * zone, restricted to the id list from the subclass's GetItemsToIncludeQuery, and picks the schema
 * by server version. ProcessItems turns the reader rows into NoAlarmZoneItem records, optionally
 * resolving a type name, and returns them sorted. Subclasses run the query, call ProcessItems on
 * the reader and build the result.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.AlarmZone;

internal abstract class NoAlarmZoneForAllEventsTest : Test
{
    protected abstract string GetItemsToIncludeQuery();

    /// <summary>
    /// Result row with the id and name from Item and an optional type name.
    /// </summary>
    protected class NoAlarmZoneItem : Results.Item
    {
        public string? Type { get; }

        public NoAlarmZoneItem(int id, string? name) : this(id, name, null)
        {
        }

        public NoAlarmZoneItem(int id, string? name, string? type) : base(id, name)
        {
            Type = type;
        }

        /// <summary>
        /// Json.NET omits Type when it is null, as for items built without a type.
        /// </summary>
        public bool ShouldSerializeType()
        {
            return Type != null;
        }
    }

    protected NoAlarmZoneForAllEventsTest(ITestParams testParams) : base(testParams)
    {
    }

    protected Utils.CommandCentreVersion SeparateAlarmZoneRelationVersion => new(720, 0);

    protected string GetQuery()
    {
        // Below 720.0 an item counts as having no zone if its id is absent from
        // EventGroupItemAlarmZone; from 720.0 on, a NULL SiteItem.AlarmZoneID decides. Both
        // queries keep the type-id and HomeServerID filters and skip deleted items.
        if (TestParams.Version < SeparateAlarmZoneRelationVersion)
        {
            return $"SELECT device.ID, device.Name, deviceType.NameKeyCode \r\n\t\t\t\t\t\t\t\t\t\tFROM SiteItem si\r\n\t\t\t\t\t\t\t\t\t\tINNER JOIN FTItem device on device.ID = si.FTItemID\r\n\t\t\t\t\t\t\t\t\t\tINNER JOIN FTItemType deviceType on deviceType.ID = device.TypeID\r\n\t\t\t\t\t\t\t\t\t\tWHERE deviceType.ID != 4 AND device.ID not in (SELECT az.SiteItemID FROM EventGroupItemAlarmZone az)\r\n\t\t\t\t\t\t\t\t\t\t\t\tAND device.DeletionTime IS NULL AND device.HomeServerID = 0 \r\n\t\t\t\t\t\t\t\t\t\t\t\tAND si.FTItemID IN ({GetItemsToIncludeQuery()})";
        }
        return $"SELECT device.ID, device.Name, deviceType.NameKeyCode \r\n\t\t\t\t\t\t\t\t\t\tFROM SiteItem si\r\n\t\t\t\t\t\t\t\t\t\tINNER JOIN FTItem device on device.ID = si.FTItemID\r\n\t\t\t\t\t\t\t\t\t\tINNER JOIN FTItemType deviceType on deviceType.ID = device.TypeID \r\n\t\t\t\t\t\t\t\t\t\tWHERE deviceType.ID != 4 AND si.AlarmZoneID IS NULL AND device.DeletionTime IS NULL \r\n\t\t\t\t\t\t\t\t\t\t\t\tAND device.HomeServerID = 0 AND si.FTItemID IN ({GetItemsToIncludeQuery()})";
    }

    protected async Task<IReadOnlyList<NoAlarmZoneItem>> ProcessItems(SqlDataReader noAlarmDataReader, bool shouldProcessType)
    {
        List<NoAlarmZoneItem> noAlarmZoneItems = new();
        if (noAlarmDataReader.HasRows)
        {
            while (await noAlarmDataReader.ReadAsync())
            {
                // Columns are read by position: id, name, then the type key, which is used only
                // when resolving types.
                int id = (int)noAlarmDataReader[0];
                string? name = (string)noAlarmDataReader[1];

                if (shouldProcessType)
                {
                    string? type = Utils.CCNTResourceManager.Instance.GetTypeName((int)noAlarmDataReader[2]);
                    noAlarmZoneItems.Add(new NoAlarmZoneItem(id, name, type));
                }
                else
                {
                    noAlarmZoneItems.Add(new NoAlarmZoneItem(id, name));
                }
            }
        }

        // Lists with types sort by type, then name; lists without types sort by name alone.
        if (shouldProcessType)
        {
            return noAlarmZoneItems.OrderBy(item => item.Type).ThenBy(item => item.Name).ToList();
        }
        else
        {
            return noAlarmZoneItems.OrderBy(item => item.Name).ToList();
        }
    }
}
