using Zalmelin.Security.SecurityHealthCheck.Results;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
	/// <summary>
	/// This Test checks for the count of devices of a given type in the system. A message
	/// is given and the test is flagged with the device type's severity if any are present in the system.
	/// </summary>
	internal abstract class DevicesTest : Base.Test
    {
        protected DevicesTest(Base.ITestParams testParams, MileVo.FTItemType deviceTypeID) : base(testParams)
        {
			// The indexer throws if the type has no entry in the map, so each subclass must pass a
			// type that DeviceTreeGenerator knows about; construction fails otherwise.
			DeviceTypeInfo = DeviceTreeGenerator.DeviceInfoTypeMap[(int)deviceTypeID];
        }

		private DeviceTypeInfo DeviceTypeInfo { get; }

		protected override Category GetCategory()
		{
			return Category.Hardware;
		}

		/// <summary>
		/// The name is made plural by adding "s", so the wording depends on how DeviceTypeInfo.Name
		/// is spelled.
		/// </summary>
		protected override string GetDescription()
		{
			return $"Reports a count of {DeviceTypeInfo.Name}s present. If any are found, the test is flagged with {DeviceTypeInfo.SeverityIfFound} Severity.";
		}

		/// <summary>
		/// Virtual so a device type can give its own advice; ThirdPartyReaderTest and
		/// LocalBusDigitalCameraTest replace this default wording.
		/// </summary>
		protected virtual string GetRecommendation()
        {
			return "Replace " + DeviceTypeInfo.Name + "s with newer models that support the latest communication encryption mode.";
		}

		/// <summary>
		/// Only two outcomes are possible, so the test can never report a severity other than None
		/// or the type's own.
		/// </summary>
		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity>() { Severity.None, DeviceTypeInfo.SeverityIfFound };
		}

		/// <summary>
		/// Always runnable, with no version check, unlike DualLogonTest.
		/// </summary>
		public override Base.TestRunnability GetRunnability()
		{
			return Base.TestRunnability.Runnable;
		}

		protected override Task<TestResult> DoTestAsync()
		{
			ICollection<string> recommendations = new List<string>();

			IDictionary<string, object> summary = new Dictionary<string, object>();
			IDictionary<string, object> details = new Dictionary<string, object>();

			// The filter is lazy, so each Any, Count and Select below walks the whole flattened
			// tree again; devices without type info are skipped here, which the grouping in
			// GetSummaryDataOnDeviceTypes relies on.
			var devices = TestParams.DeviceTree.Flatten(device => device.ChildDevices).Where((device) =>
			{
				return device.DeviceTypeInfo != null && device.DeviceTypeInfo.Id == DeviceTypeInfo.Id;
			});

			// With no matching devices the result is None, and with one or more it is the type's
			// own severity, so the only possible outcomes match GetPossibleSeverities.
			Severity severity = devices.Any() ? DeviceTypeInfo.SeverityIfFound : Severity.None;
			// The number of items reported is the count of every matching device across all levels
			// of the tree, not only the top-level devices.
			int numberOfItems = devices.Count();

			if (devices.Any())
            {
				recommendations.Add(GetRecommendation());
			}

			summary.Add("Devices", GetSummaryDataOnDeviceTypes(devices));
			// Each device is copied without its children, so the details list one entry per
			// matching device and do not repeat the subtree below it.
			details.Add("Devices Detail Info", devices.Select(device => device.CopyDeviceWithoutChildren()));

			return Task.FromResult(new TestResult(numberOfItems, severity, recommendations, summary, details));
		}

		/// <summary>
		/// Groups by type id, so every group here holds a single type; e.g. three devices of one
		/// type give one row with Count 3. Rows are ordered by count descending, then by the first
		/// device's Type string, and the first device supplies the row's Type and severity.
		/// </summary>
		private IEnumerable<DeviceTypeOutput> GetSummaryDataOnDeviceTypes(IEnumerable<Device> devices)
        {
			return devices
				.GroupBy(device => device.DeviceTypeInfo.Id, device => new { device.Type, Info = device.DeviceTypeInfo })
				.OrderByDescending(group => group.Count())
				.ThenBy(group => group.First().Type)
				.Select(group => new DeviceTypeOutput(group.First().Type, group.Count(), group.First().Info.SeverityIfFound))
				.ToList();
		}

		/// <summary>
		/// One summary row per device type; Severity is private, so only Type and Count are visible
		/// to anything that reads this object through its public members.
		/// </summary>
		private class DeviceTypeOutput
        {
			public string Type { get; }
			public int Count { get; }
			private Severity Severity { get; }

			public DeviceTypeOutput(string type, int count, Severity severity)
            {
				Type = type;
				Count = count;
				Severity = severity;
            }
        }
    }

	/// <summary>
	/// This Test checks for the count of Controller 5000s in the system. A message
	/// is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("EBA4D5F7-42B0-4892-9102-322A034EE600")]
	internal class Controller5000Test : DevicesTest
	{
		/// <summary>
		/// Subclasses only pick the device type; count, severity and recommendation all come from
		/// the base class and the type's entry in the map.
		/// </summary>
		public Controller5000Test(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.Bert) { }
	}

	/// <summary>
	/// This Test checks for the count of Local Bus I/O interface devices in the system. A message
	/// is given and the test is flagged with Low Severity if any are present in the system.
	/// </summary>
	[Base.TestID("5D0A9235-1251-426F-B32B-47353F19B7FC")]
	internal class LocalBusIOInterfaceTest : DevicesTest
	{
		public LocalBusIOInterfaceTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.IOBoard) { }

		public override string GetTestName()
		{
			return "Local Bus I/O Interface Test";
		}
	}

	/// <summary>
	/// This Test checks for the count of LB7214 Local Bus Strike Controllers in the system. A message
	/// is given and the test is flagged with Medium Severity if any are present in the system.
	/// </summary>
	[Base.TestID("A3548A7D-49D2-4F1E-A7EE-0E56CE47C67B")]
	internal class LocalBusStrikeControllerTest : DevicesTest
	{
		public LocalBusStrikeControllerTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.StrikeController) { }
	}

	/// <summary>
	/// This Test checks for the count of Local Bus Proximity Readers - LB7212 in the system.
	/// A message is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("AF3AA26E-C7E2-4457-BDB8-7DD71E08A3F5")]
	internal class LocalBusProxReaderTest : DevicesTest
	{
		public LocalBusProxReaderTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.ProxReader) { }
	}

	/// <summary>
	/// This Test checks for the count of 3rd Party Readers in the system. A message
	/// is given and the test is flagged with Low Severity if any are present in the system.
	/// </summary>
	[Base.TestID("B86684DE-599E-4AD5-8AA6-76D36ED86B1F")]
	internal class ThirdPartyReaderTest : DevicesTest
	{
		public ThirdPartyReaderTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.ThirdPartyReader) { }

		public override string GetTestName()
		{
			return "Third-Party Reader Test";
		}

		protected override string GetRecommendation()
		{
			return "Review the use of third-party Readers and ensure communication is encrypted where possible.";
		}
	}

	/// <summary>
	/// This Test checks for the count of LB7210 Local Bus Universal Reader Interface (LB7210) Readers in the system.
	/// A message is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("2E31EC74-6B1A-4EAC-A863-CDF14E28AABE")]
	internal class LocalBusUniversalReaderInterfaceTest : DevicesTest
	{
		public LocalBusUniversalReaderInterfaceTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.ReaderInterface) { }
	}

	/// <summary>
	/// This Test checks for the count of Local Bus Relay Interface (LB7209) in the system. A message
	/// is given and the test is flagged with Low Severity if any are present in the system.
	/// </summary>
	[Base.TestID("CD9D3E4F-0602-4311-935F-22A2C412423D")]
	internal class LocalBusRelayInterfaceTest : DevicesTest
	{
		public LocalBusRelayInterfaceTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.RelayBoard) { }
	}

	/// <summary>
	/// This Test checks for the count of Local Bus IDTECK Reader (LB9410) in the system. A message
	/// is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("17F6C5BF-25B3-41B5-BE4D-2A2AC0FD13B3")]
	internal class LocalBusIdtTirisReaderTest : DevicesTest
	{
		public LocalBusIdtTirisReaderTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.IDTTiris) { }

		public override string GetTestName()
		{
			return "Local Bus IDT Tiris Reader Test";
		}
	}
	/// <summary>
	/// This Test checks for the count of Local Bus Digital Camera (LB9404) in the system.
	/// A message is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("F6FF8A68-90FC-42B0-8872-1DCF9E9A7E8D")]
	internal class LocalBusDigitalCameraTest : DevicesTest
	{
		public LocalBusDigitalCameraTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.Camera) { }

		protected override string GetRecommendation()
		{
			return "Replace Digital Cameras with an integrated camera system.";
		}
	}

	/// <summary>
	/// This Test checks for the count of Local Bus IDTECK Mifare Reader  in the system. A message
	/// is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("5999C7D8-913F-48FE-A1B6-BB351B54352B")]
	internal class LocalBusIdtMifareReaderTest : DevicesTest
	{
		public LocalBusIdtMifareReaderTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.IDTMifare) { }

		public override string GetTestName()
		{
			return "Local Bus IDT MIFARE Reader Test";
		}
	}
	/// <summary>
	/// This Test checks for the count of Local Bus Seltenor IV Reader interface in the system.
	/// A message is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("03DC8B42-D90E-4CC7-8163-5C3427A4B557")]
	internal class SeltenorIVReaderTest : DevicesTest
	{
		public SeltenorIVReaderTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.SeltenorIVReader) { }
	}
	/// <summary>
	/// This Test checks for the count of Local Bus Card readerI/O interface in the system. A message
	/// is given and the test is flagged with Low Severity if any are present in the system.
	/// </summary>
	[Base.TestID("1668AD07-89C3-4A1A-9E84-60C8BDF823F3")]
	internal class LocalBusReaderIOInterfaceTest : DevicesTest
	{
		public LocalBusReaderIOInterfaceTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.EightDoorInterface) { }

		public override string GetTestName()
		{
			return "Local Bus Reader I/O Interface Test";
		}
	}
	/// <summary>
	/// This Test checks for the count of Local Bus IDTECK 125 (LB7289) in the system.
	/// A message is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("ED682E53-06BD-4238-BDE3-0685CD4B6180")]
	internal class LocalBusIdt125ReaderTest : DevicesTest
	{
		public LocalBusIdt125ReaderTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.Idt125) { }

		public override string GetTestName()
		{
			return "Local Bus IDT 125 Reader Test";
		}
	}
	/// <summary>
	/// This Test checks the count of Local Bus 4 Door (C3000) Controllers in the system. A message is 
	/// given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("050A24EF-7243-4BB4-A60C-EF16A4C813E2")]
	internal class Controller3000Test : DevicesTest
	{
		public Controller3000Test(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.FourDoorBert) { }
	}
	/// <summary>
	/// This Test checks for the count of Local Bus MS500 alarm Keypad  in the system.
	/// A message is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("F99FE602-77C2-4B56-A4DF-B0828273A8CE")]
	internal class RemoteArmingTerminalTest : DevicesTest
	{
		public RemoteArmingTerminalTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.AlarmKeypad) { }
	}
	/// <summary>
	/// This Test checks for the count of GBUS I/O Expansion Boards (LB8720) in the system. A message
	/// is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("8EB2215C-42C9-4E4D-9334-389AED081BA7")]
	internal class GbusIoExpansionTest : DevicesTest
	{
		public GbusIoExpansionTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.GbusIOBoard) { }

		public override string GetTestName()
		{
			return "GBUS I/O Expansion Test";
		}
	}
	/// <summary>
	/// This Test checks for the count of GBUS 8 Input Expansion (LB450) in the system.
	/// A message is given and the test is flagged with Medium Severity if any are present in the system.
	/// </summary>
	[Base.TestID("4D97DB43-6B50-4AF6-BD5E-A6959912CC2C")]
	internal class Gbus8InputExpansionTest : DevicesTest
	{
		public Gbus8InputExpansionTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.GbusInputBoard) { }

		public override string GetTestName()
		{
			return "GBUS 8 Input Expansion Test";
		}
	}
	/// <summary>
	/// This Test checks for the count of C5000GL (Controller 5000 GL) in the system.
	/// A message is given and the test is flagged with Low Severity if any are present in the system.
	/// </summary>
	[Base.TestID("7A6E8369-BEA3-4877-920F-07A41D45B3F8")]
	internal class Controller5000GLTest : DevicesTest
	{
		public Controller5000GLTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.Controller5000GL) { }

		public override string GetTestName()
		{
			return "Controller 5000GL Test";
		}
	}

	/// <summary>
	/// This Test checks for the count of LB7220 GBUS Universal Reader Interface in the system.
	/// A message is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("941FB759-54DC-4508-8357-3E6603B31153")]
	internal class GbusUniversalReaderInterfaceTest : DevicesTest
	{
		public GbusUniversalReaderInterfaceTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.GBusURIBoard) { }

		public override string GetTestName()
		{
			return "GBUS Universal Reader Interface Test";
		}
	}

	/// <summary>
	/// This Test checks for the count of LB8722 GBUS High-Density I/O Expansion in the system.
	/// A message is given and the test is flagged with Medium Severity if any are present in the system.
	/// </summary>
	[Base.TestID("4C94E92D-F08C-4355-A5B5-30A1687D0060")]
	internal class GbusHighDensityIOExpansionTest : DevicesTest
	{
		public GbusHighDensityIOExpansionTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.GbusHDIOBoard) { }

		public override string GetTestName()
		{
			return "GBUS High-Density I/O Expansion Test";
		}
	}

	/// <summary>
	/// This Test checks for the count of LB0085 Fence Controller (Trophy FT) in the system.
	/// A message is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("9F3097B8-5A83-4F53-993D-9E3EFF6C0CD6")]
	internal class FenceControllerTrophyFTTest : DevicesTest
	{
		public FenceControllerTrophyFTTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.FenceController) { }

		public override string GetTestName()
		{
			return "Fence Controller (Trophy FT) Test";
		}
	}

	/// <summary>
	/// This Test checks for the count of D10 Taut Wire Sensors (LB0091) in the system. A message
	/// is given and the test is flagged with High Severity if any are present in the system.
	/// </summary>
	[Base.TestID("6B9DEA3D-2C07-4D49-8B95-3855FA78568E")]
	internal class D10TautWireSensorTest : DevicesTest
	{
		public D10TautWireSensorTest(Base.ITestParams testParams) : base(testParams, MileVo.FTItemType.TautWireSensor) { }

		public override string GetTestName()
		{
			return "D10 Taut Wire Sensor Test";
		}
	}
}
