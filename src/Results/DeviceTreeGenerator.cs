/*
 * Builds the tree of field devices from the database. Generate first loads every device's hex
 * serial numbers. It then queries the root devices (those with no parent) and, for each row,
 * recursively queries that device's children, so one query runs per device. Rows for a few
 * controller types also gain taut wire group children from a separate query. Each node is enriched
 * from a static table of device types (legacy flag and severity) and from the serial map, which
 * both reader callbacks read as shared instance state, so it must be set before they run.
 */
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    internal class DeviceTreeGenerator
	{
		/// <summary>
		/// Lazily built cache shared by all instances; null means it is rebuilt on the next read of
		/// DeviceInfoTypeMap.
		/// </summary>
		private static IReadOnlyDictionary<int, DeviceTypeInfo> s_deviceInfoTypeMap;
		/// <summary>
		/// Builds the table on the first read after it has been cleared, then keeps returning that
		/// same dictionary.
		/// </summary>
		public static IReadOnlyDictionary<int, DeviceTypeInfo> DeviceInfoTypeMap
        {
			get
            {
				if (s_deviceInfoTypeMap is null)
					s_deviceInfoTypeMap = GetDeviceTypeInfoMap();
                return s_deviceInfoTypeMap;
			}
        }

		/// <summary>
		/// Maps a device ID to its hex serial strings; GenerateDeviceTree and ProcessWireSensors
		/// call TryGetValue on it for every row, so it must be assigned before the tree query
		/// starts.
		/// </summary>
		private IReadOnlyDictionary<int, IList<string>> DeviceIdToSerialNumberMap { get; set; }

		/// <summary>
		/// Collects the fixed type entries into a dictionary keyed by type ID; because Add is used,
		/// a repeated ID would throw ArgumentException on first access of DeviceInfoTypeMap. Type
		/// IDs absent from this table later leave DeviceTypeInfo null on the device.
		/// </summary>
		private static IReadOnlyDictionary<int, DeviceTypeInfo> GetDeviceTypeInfoMap()
        {
			// Passes the same id as both the key and the DeviceTypeInfo's own ID, so the two
			// always agree.
			KeyValuePair<int, DeviceTypeInfo> Kvp(int id, string name, bool isLegacy, Severity severity)
				=> new KeyValuePair<int, DeviceTypeInfo>(id, new DeviceTypeInfo(id, name, isLegacy, severity));

			var map = new Dictionary<int, DeviceTypeInfo>();
			foreach (var (key, value) in new List<KeyValuePair<int, DeviceTypeInfo>>
			{
				// Critical
				Kvp(30, "Local Bus Digital Camera", true, Severity.Critical),

				// High
				Kvp(5, "Controller 5000", true, Severity.High),
				Kvp(6, "Local Bus I/O Interface", true, Severity.High),
				Kvp(7, "Local Bus Strike Controller", true, Severity.High),
				Kvp(8, "Local Bus Prox Reader", true, Severity.High),
				Kvp(26, "Local Bus Universal Reader Interface", true, Severity.High),
				Kvp(27, "Local Bus Relay Interface", true, Severity.High),
				Kvp(28, "Local Bus IDT Tiris Reader", true, Severity.High),
				Kvp(39, "Local Bus IDT MIFARE Reader", true, Severity.High),
				Kvp(49, "Seltenor IV Reader", true, Severity.High),
				Kvp(50, "Local Bus Reader I/O Interface", true, Severity.High),
				Kvp(52, "Local Bus IDT 125 Reader", true, Severity.High),
				Kvp(68, "Controller 3000", true, Severity.High),
				Kvp(72, "GBUS I/O Expansion", true, Severity.High),
				Kvp(73, "GBUS 8 Input Expansion", true, Severity.High),
				Kvp(91, "Controller 5000GL", true, Severity.High),
				Kvp(95, "GBUS Universal Reader Interface", true, Severity.High),
				Kvp(101, "GBUS High-Density I/O Expansion", true, Severity.High),
				Kvp(104, "Trophy FT Fence Controller", true, Severity.High),
				Kvp(145, "D10 Taut Wire Sensor", true, Severity.High),

				// Medium
				Kvp(25, "third-party Reader", false, Severity.Medium),
				Kvp(71, "Remote Arming Terminal", true, Severity.Medium),

				// None
				Kvp(74, "Alarm Dialler", false, Severity.None),
				Kvp(117, "Controller 6000", false, Severity.None),
				Kvp(141, "HBUS Reader", false, Severity.None),
                Kvp(144, "HBUS Terminal", false, Severity.None),
                Kvp(146, "Z20 Disturbance Sensor", false, Severity.None),
                Kvp(152, "F22 Fence Controller", false, Severity.None),
                Kvp(153, "Z10 Tension Sensor Group", false, Severity.None),
                Kvp(171, "HBUS I/O", false, Severity.None),
                Kvp(173, "Schlage PIM", false, Severity.None),
                Kvp(174, "Schlage Door", false, Severity.None),
                Kvp(183, "OSDP Reader", false, Severity.None),
                Kvp(186, "HBUS Alarms Only Terminal", false, Severity.None),
                Kvp(189, "F31/32/41/42 Fence Controller", false, Severity.None),
                Kvp(200, "HBUS Contact Card Reader", false, Severity.None),
                Kvp(202, "Class 5 End-of-Line Module", false, Severity.None),
                Kvp(210, "OSDP Reader - Veridt Stealth PIV", false, Severity.None),
                Kvp(156, "HBUS Plugin Module Pseudo FTItem", false, Severity.None),
            })
			{
				map.Add(key, value);
			}
			return map;
        }

		public async Task<IReadOnlyList<Device>> Generate()
        {
			// Clears the static type cache so this run rebuilds it on its first lookup.
			s_deviceInfoTypeMap = null;
			// Must complete before the tree query, since every row processed there reads this map.
			DeviceIdToSerialNumberMap = await GetDeviceIdToSerialNumberMap();
			// The default null parent selects the root devices; recursion inside
			// GenerateDeviceTree fills in all descendants.
			return (await DatabaseHelper.ExecuteQueryAndProcess(GetChildDevicesForId(), GenerateDeviceTree)).ToList();
        }

        private async Task<IReadOnlyDictionary<int, IList<string>>> GetDeviceIdToSerialNumberMap()
        {
			// Unions serials from two tables, skipping empty strings and zero values. The HBUS
			// serial is converted to int and then varbinary, so both branches yield varbinary for
			// fn_varbintohexstr to render as hex text. UNION drops repeated (ID, Serial) pairs,
			// and only items that are not deleted and have HomeServerID 0 are kept.
			const string sql = @"SELECT ft.ID, MASTER.dbo.fn_varbintohexstr(Serial) as HexSerial FROM 
(
SELECT h.FTItemID AS ID, CONVERT(varbinary, CONVERT(int, h.DeviceSerial)) AS Serial FROM HBUSDevices h
WHERE h.DeviceSerial <> ''
UNION
SELECT b.FTItemID, CONVERT(varbinary, b.SerialNumber) FROM Bert b
WHERE b.SerialNumber <> 0
) Serials
INNER JOIN FTItem ft on ft.ID = Serials.ID
WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0
ORDER BY ft.ID";
			return await DatabaseHelper.ExecuteQueryAndProcess(sql, GetDeviceIdToSerialNumberMap);
        }

		/// <summary>
		/// Groups the rows by ID, appending each ID's serials in read order. For example, two rows
		/// for ID 12 give 12 -&gt; [first, second]. An empty result yields an empty map, not null.
		/// </summary>
		private async Task<IReadOnlyDictionary<int, IList<string>>> GetDeviceIdToSerialNumberMap(SqlDataReader serialReader)
        {
			var idToSerialNumberMap = new Dictionary<int, IList<string>>();
			if (serialReader.HasRows)
            {
				while (await serialReader.ReadAsync())
                {
					// 0 = ID, 1 = HexSerial (String)
					int id = (int)serialReader[0];
					string hexSerial = (string)serialReader[1];

					if (!idToSerialNumberMap.ContainsKey(id))
						idToSerialNumberMap[id] = new List<string>();
					idToSerialNumberMap[id].Add(hexSerial);
                }
			}
			return idToSerialNumberMap;
		}

		/// <summary>
		/// Builds the device query for one parent level, where null selects the root devices. SQL
		/// needs IS NULL because "= NULL" never matches; parentId 42 yields "fd.ParentDeviceID  =
		/// 42".
		/// </summary>
		private string GetChildDevicesForId(int? parentId = null)
        {
			string sqlParentId = string.Empty;
			if (parentId is null)
				sqlParentId = " IS NULL ";
			else
				sqlParentId = $" = {parentId}";

			// GenerateDeviceTree reads these columns by position, so their order must stay as
			// written.
			return $@"SELECT ft.ID, ft.Name, fttype.NameKeyCode, fttype.ClassID, ft.TypeID 
					FROM FieldDevice fd
					INNER JOIN FTItem ft on ft.ID = fd.FTItemID
					INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
					WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0 
							AND fd.ParentDeviceID {sqlParentId}";
		}

		/// <summary>
		/// For each row, recurses into the child query before building the node, so the tree is
		/// built depth-first and a device's children list is complete when the Device is created. A
		/// level with no rows returns an empty list.
		/// </summary>
		private async Task<IList<Device>> GenerateDeviceTree(SqlDataReader parentDataReader)
        {
			var parentDevices = new List<Device>();
			if (parentDataReader.HasRows)
			{
				while (await parentDataReader.ReadAsync())
				{
					// 1. Calculate parent node info
					// 0 = ID, 1 = Name, 2 = NameKeyCode, 3 = ClassID, 4 = TypeID
					int id = (int)parentDataReader[0];
					string name = (string)parentDataReader[1];
					// Resolves the numeric NameKeyCode into a display type name through the
					// resource manager.
					string typeName = CCNTResourceManager.Instance.GetTypeName((int)parentDataReader[2]);
					// The ClassID column is cast straight to Guid, so it must hold
					// uniqueidentifier values.
					Guid guid = (Guid)parentDataReader[3];
					int typeId = (int)parentDataReader[4];

					// 2. Calculate child nodes, based off of the above
					IList<Device> childDevices = await DatabaseHelper.ExecuteQueryAndProcess(GetChildDevicesForId(id), GenerateDeviceTree);

					// 3. Special case: Taut Wire Sensor Group - need to get all items for the group
					if (typeId is 5 or 68 or 117 or 91) // 5 = Controller 5000, 68 = Controller 3000
					{
						// 3.1: Get all groups
						var tautWireGroupQuery = $@"DECLARE @IdTable TABLE (id int, name varchar(max), namekeycode int, guid uniqueidentifier, typeid int, connectedsensors int)
IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'HBUSTautWireSensors') AND EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'TautWireGroups')
	INSERT INTO @IdTable SELECT ft.ID, ft.Name, fttype.NameKeyCode, fttype.ClassID, fttype.ID, (SELECT COUNT(*) FROM HBUSTautWireSensors hbtws WHERE hbtws.FTItemID = twg.FTItemID)
						FROM TautWireGroups twg
						INNER JOIN FTItem ft on ft.ID = twg.FTItemID
						INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID
						WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0 AND twg.ParentID = {id} 
SELECT * FROM @IdTable
ORDER BY name";

						// 3.2: Create new device for each group
						foreach (var device in await DatabaseHelper.ExecuteQueryAndProcess(tautWireGroupQuery, ProcessWireSensors))
						{
							// Groups are appended after the ordinary children. The query fills
							// @IdTable only when both tables exist; otherwise it returns no rows
							// and nothing is added.
							childDevices.Add(device);
						}
					}

					// 4. Construct final object with the info
					DeviceInfoTypeMap.TryGetValue(typeId, out DeviceTypeInfo deviceTypeInfo);
					// Either lookup may miss, leaving deviceTypeInfo or serialNumbers null; the
					// Device is still built with those nulls.
					DeviceIdToSerialNumberMap.TryGetValue(id, out IList<string> serialNumbers);

					if (typeId is 4) // ignore site name
						name = "";

					// Only the first serial is kept, or null when the device has none.
					parentDevices.Add(new Device(id, name, typeName, guid, serialNumbers?.First(), deviceTypeInfo, childDevices));
				}
			}
			return parentDevices;
		}

		/// <summary>
		/// Builds taut wire group nodes from the six-column query in GenerateDeviceTree, where
		/// column 5 is the number of sensors in the group. Unlike the device path, it recurses no
		/// further and keeps every serial, copied into a new list by ToList.
		/// </summary>
		private async Task<IList<WireSensorDevice>> ProcessWireSensors(SqlDataReader wireSensorReader)
        {
			// This whole thing was almost literally copied and pasted from GenerateDeviceTree above -- it's basically the same thing, just working off a different set of data
			var wireSensorGroups = new List<WireSensorDevice>();
			if (wireSensorReader.HasRows)
			{
				while (await wireSensorReader.ReadAsync())
				{
					int id = (int)wireSensorReader[0];
					string name = (string)wireSensorReader[1];
					string typeName = CCNTResourceManager.Instance.GetTypeName((int)wireSensorReader[2]);
					Guid guid = (Guid)wireSensorReader[3];
					int typeId = (int)wireSensorReader[4];
					int connectedSensors = (int)wireSensorReader[5];

					DeviceInfoTypeMap.TryGetValue(typeId, out DeviceTypeInfo deviceTypeInfo);
					DeviceIdToSerialNumberMap.TryGetValue(id, out IList<string> serialNumbers);
					wireSensorGroups.Add(new WireSensorDevice(id, name, typeName, guid, deviceTypeInfo, connectedSensors, serialNumbers?.ToList()));
				}
			}
			return wireSensorGroups;
		}
	}

	/// <summary>
	/// Stack-based tree helpers, used for example by ResultsOutput.SetFullSerializingMode to reach
	/// every nested device.
	/// </summary>
	public static class DeviceTreeExtensions
    {
		/// <summary>
		/// Flattens an <see cref="IEnumerable{T}"/> using a list of functions for getting children of a given <typeparamref name="T"/>
		/// </summary>
		/// <typeparam name="T">The type of the items</typeparam>
		/// <param name="items">The items to be flattened</param>
		/// <param name="getChildren">The list of functions for getting sub-items from a given <typeparamref name="T"/></param>
		/// <returns></returns>
		public static IEnumerable<T> Flatten<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren)
		{
			// Performs an iterative depth-first, pre-order walk, so deep trees do not grow the
			// call stack. Output reverses input order: for roots [A, B] where A has child C, the
			// sequence is B, A, C. As an iterator it runs only when enumerated, and null items
			// gives an empty sequence.
			var stack = new Stack<T>();
			if (items is not null)
            {
				foreach (var item in items)
					stack.Push(item);
				while (stack.Count > 0)
				{
					var current = stack.Pop();
					yield return current;
					// Children are pushed after their parent is yielded; a null result from
					// getChildren is skipped by PushAll.
					stack.PushAll(getChildren(current));
				}
			}
		}

		/// <summary>
		/// Push all items from a given <see cref="IEnumerable{T}"/> into a <see cref="Stack{T}"/>.
		/// </summary>
		/// <typeparam name="T">Generic Type for the stack and enumerable.</typeparam>
		/// <param name="stack">The stack being pushed to</param>
		/// <param name="entries">Items being added to the stack.</param>
		/// <returns></returns>
		public static Stack<T> PushAll<T>(this Stack<T> stack, IEnumerable<T> entries)
		{
			// A null entries leaves the stack unchanged; the stack is returned so calls can be
			// chained.
			if (entries is not null)
				foreach (var entry in entries)
					stack.Push(entry);
			return stack;
		}
	}
}
