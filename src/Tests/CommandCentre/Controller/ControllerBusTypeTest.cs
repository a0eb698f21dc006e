/*
 * Finds controllers of one fixed type that have a chosen bus type configured and matching child
 * devices on that bus, and reports them as a health-check result. Concrete subclasses supply the
 * bus type number, display name, severity, recommendation and device type IDs. The base class
 * builds one SQL query per bus from these values and runs the two queries in sequence through
 * DatabaseHelper. ProcessControllers turns each result set into Controller items. The result is
 * flagged at the subclass severity when either query returns a row.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using MileVo;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller
{
	abstract class ControllerBusTypeTest : Test
	{
		protected abstract string GetBusTypeName();
		protected abstract int GetBusTypeNumber();
		protected abstract Severity GetBusTypeSeverity();
		protected abstract string GetRecommendation();
		protected abstract List<FTItemType> GetDeviceTypeIds();

		protected ControllerBusTypeTest(ITestParams testParams) : base(testParams)
		{ }

		/// <summary>
		/// Physical addresses below this value count as bus one and the rest as bus two. A device
		/// at address 999 is matched only by the bus one query, and one at 1000 only by the bus two
		/// query.
		/// </summary>
		protected int BusSplitPoint => 1000;

		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity> { Severity.None, GetBusTypeSeverity() };
		}

		/// <summary>
		/// Returns one row per controller whose Bus1Type equals the subclass bus number, with Num
		/// counting its child devices below the split point whose type is in the subclass set.
		/// Because of the inner joins, a controller with no such device produces no row. The column
		/// order must match the ordinals that ProcessControllers reads.
		/// </summary>
		private string GetBusOneQuery()
		{
			return $@"SELECT controller.ID, controller.Name, controllerType.NameKeyCode, Count(child.FTItemID) as 'Num'
							FROM Bert b
							INNER JOIN FTItem controller on b.FTItemID = controller.ID
							INNER JOIN FieldDevice child on child.ParentDeviceID = controller.ID
							INNER JOIN FTItemType controllerType on controllerType.ID = controller.TypeID
							INNER JOIN FTItem device on device.ID = child.FTItemID
							WHERE controllerType.ID = 117 AND b.Bus1Type = {GetBusTypeNumber()} AND PhysicalAddress < {BusSplitPoint}
									AND controller.DeletionTime IS NULL AND controller.HomeServerID = 0
									AND device.TypeID in {GetTypeSet(GetDeviceTypeIds())} 
							GROUP BY controller.ID, controller.Name, controllerType.NameKeyCode";
		}

		/// <summary>
		/// Same query as for bus one, but it filters on Bus2Type and on addresses at or above the
		/// split point.
		/// </summary>
		private string GetBusTwoQuery()
		{
			return $@"SELECT controller.ID, controller.Name, controllerType.NameKeyCode, Count(child.FTItemID) as 'Num'
							FROM Bert b
							INNER JOIN FTItem controller on b.FTItemID = controller.ID
							INNER JOIN FieldDevice child on child.ParentDeviceID = controller.ID
							INNER JOIN FTItemType controllerType on controllerType.ID = controller.TypeID
							INNER JOIN FTItem device on device.ID = child.FTItemID
							WHERE controllerType.ID = 117 AND b.Bus2Type = {GetBusTypeNumber()} AND PhysicalAddress >= {BusSplitPoint}
									AND controller.DeletionTime IS NULL AND controller.HomeServerID = 0
									AND device.TypeID in {GetTypeSet(GetDeviceTypeIds())} 
							GROUP BY controller.ID, controller.Name, controllerType.NameKeyCode";
		}

		protected override async Task<TestResult> DoTestAsync()
		{
			var severity = Severity.None;
			ICollection<string> recommendations = new List<string>();
			IDictionary<string, object> summary = new Dictionary<string, object>();
			IDictionary<string, object> details = new Dictionary<string, object>();

			var busOneControllers = await DatabaseHelper.ExecuteQueryAndProcess(GetBusOneQuery(), ProcessControllers);
			var busTwoControllers = await DatabaseHelper.ExecuteQueryAndProcess(GetBusTwoQuery(), ProcessControllers);

			// Counts controllers, not devices. A controller that matches on both buses is counted
			// once for each bus.
			var flaggedItems = busOneControllers.Count + busTwoControllers.Count;

			if (flaggedItems > 0)
			{
				severity = GetBusTypeSeverity();
				recommendations.Add(GetRecommendation());
			}

			// summary
			summary.Add($"Number of 6000-Controllers with {GetBusTypeName()} on Bus One", busOneControllers.Count);
			summary.Add($"Number of 6000-Controllers with {GetBusTypeName()} on Bus Two", busTwoControllers.Count);

			// details
			details.Add("Bus One", busOneControllers);
			details.Add("Bus Two", busTwoControllers);

			return new TestResult(flaggedItems, severity, recommendations, summary, details);
		}

		/// <summary>
		/// Reads each row by ordinal: the ID, the name, a key code converted to a type name through
		/// the resource manager, and the device count. Returns an empty list when the query yields
		/// no rows.
		/// </summary>
		private async Task<ICollection<Controller>> ProcessControllers(SqlDataReader controllerDataReader)
		{
			ICollection<Controller> controllers = new List<Controller>();
			if (controllerDataReader.HasRows)
			{
				while (await controllerDataReader.ReadAsync())
				{
					int controllerId = (int) controllerDataReader[0];
					string controllerName = (string) controllerDataReader[1];
					string controllerType = CCNTResourceManager.Instance.GetTypeName((int) controllerDataReader[2]);
					int numberOfDevces = (int) controllerDataReader[3];
					controllers.Add(new Controller(controllerId, controllerName, controllerType, numberOfDevces));
				}
			}
			return controllers;
		}

		/// <summary>
		/// Formats the enum values as a SQL IN list. For example, two types with values 3 and 7
		/// give "(3,7)".
		/// </summary>
		private static string GetTypeSet(List<FTItemType> types)
		{
			var intTypes = types.Select(type => (int) type);
			return "(" + string.Join(",", intTypes) + ")";
		}

		private class Controller : TypedItem
		{
			public Controller(int id, string name, string type, int numberOfDevices) : base(id, name, type)
			{
				NumberOfDevices = numberOfDevices;
			}

			/// <summary>
			/// Sets the key this count is written under when the details are serialized to JSON.
			/// </summary>
			[JsonProperty(PropertyName = "Number of Devices")]
			public int NumberOfDevices { get; }

		}
	}
}
