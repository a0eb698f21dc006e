/*
 * Flags controllers whose recorded firmware is older than a reference build for the same release,
 * and reports them with High severity. DoTestAsync picks one of two queries by the product
 * release: above 810 it reads installed package versions, and otherwise it reads device software
 * versions of one controller type. Both paths pass the reader to ProcessControllerSoftware
 * together with a shared list. The callback fills that list in place, and DoTestAsync then uses it
 * for the count, summary and details.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller
{
	[TestID("BB62576A-7D70-4284-882A-C4410707B649")]
	class ControllerDiversificationTest : Test
	{
		/// <summary>
		/// Release boundary between the two queries. The checks use &gt; and &lt;=, so exactly one
		/// query runs for any release.
		/// </summary>
		const int CC_VERSION_CHECK = 810;

		/// <summary>
		/// Reference package versions, used when the release is above CC_VERSION_CHECK.
		/// </summary>
		private readonly List<ControllerVersionBase> CONTROLLER_PACKAGES = new List<ControllerVersionBase>
		{
			new ControllerPackageVersion("vCR8.20.200221b")
		};

		/// <summary>
		/// Reference application builds, used at or below CC_VERSION_CHECK. A controller version is
		/// only compared with entries whose Release equals its own.
		/// </summary>
		private readonly List<ControllerVersionBase> GROVER_BUILDS = new List<ControllerVersionBase>
		{
			new ControllerApplicationVersion810("vGR8.10b179"),
			new ControllerApplicationVersion810("vGR8.00b165"),
			new ControllerApplicationVersion810("vGR7.90b165"),
		};

		public ControllerDiversificationTest(ITestParams testParams) : base(testParams)
		{ }

		protected override Category GetCategory()
		{
			return Category.Configuration;
		}

		/// <summary>
		/// Changes only a Runnable result, turning it into VersionNotSupported for releases below
		/// 790. Any other base result is returned unchanged.
		/// </summary>
		public override TestRunnability GetRunnability()
		{
			var runnability = base.GetRunnability();

			if (runnability == TestRunnability.Runnable && TestParams.Version.Release < 790)
			{
				return TestRunnability.VersionNotSupported;
			}

			return runnability;
		}

		public override string GetTestName()
		{
			return "Controller Firmware Test for CVE-2020-16097";
		}

		protected override string GetDescription()
		{
			return "Checks for Controllers running firmware versions prior to the controller based diversification " +
				   "being introduced. If any are found, the test is flagged with High Severity.";
		}

		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity> {Severity.None, Severity.High};
		}

		protected override async Task<TestResult> DoTestAsync()
		{
			int flaggedItemCount = 0;
			Severity severity = Severity.None;
			ICollection<string> recommendations = new List<string>();
			IDictionary<string, object> summary = new Dictionary<string, object>();
			IDictionary<string, object> details = new Dictionary<string, object>();
			var controllers = new List<ControllerItem>();

			if (TestParams.Version.Release > CC_VERSION_CHECK)
			{
				await DatabaseHelper.ExecuteQueryAndProcess(
					@"SELECT ftz.FTItemID, ft.Name, ftz.FTZVersion
                    FROM InstalledFTZVersions ftz
                    INNER JOIN FTitem ft on ft.ID = ftz.FTItemID
                    WHERE FTZVersionKey = 'pkg:'
                    AND ft.DeletionTime IS NULL
                    AND ft.HomeServerID = 0",
					reader => ProcessControllerSoftware(reader, controllers, CONTROLLER_PACKAGES, true));
			}

			if (TestParams.Version.Release <= CC_VERSION_CHECK)
			{
				await DatabaseHelper.ExecuteQueryAndProcess(
					@"SELECT ft.ID, ft.Name, fds.Version
                    FROM FieldDeviceSoftware fds
                    INNER JOIN FTitem ft ON ft.ID = fds.FieldDeviceID
                    WHERE ft.TypeID = 117 --ftitGrover
                    AND fds.SoftwareType = 0 --(ftfiDeviceSoftware1 - ftfiDeviceSoftware1)
                    AND ft.DeletionTime IS NULL
                    AND ft.HomeServerID = 0",
					reader => ProcessControllerSoftware(reader, controllers, GROVER_BUILDS, false));
			}

			// Details are added only when something is flagged, while the summary count is always
			// reported, as zero when nothing matches.
			if (controllers.Any())
			{
				severity = Severity.High;
				recommendations.Add("Upgrade Controller firmware to the latest supported version for the Command Centre installation.");
				flaggedItemCount = controllers.Count;
				details.Add("Controllers with outdated software", controllers);
			}
			summary.Add("Number of Controllers with outdated software", controllers.Count);

			return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
		}

		/// <summary>
		/// Adds flagged rows to the caller's list and returns that same list. DoTestAsync ignores
		/// the returned value and relies on the list being changed in place.
		/// </summary>
		private async Task<List<ControllerItem>> ProcessControllerSoftware(SqlDataReader controllerSoftwareReader,
			List<ControllerItem> controllers, List<ControllerVersionBase> referenceControllers, bool isControllerPackage)
		{
			if (controllerSoftwareReader.HasRows)
			{
				while (await controllerSoftwareReader.ReadAsync())
				{
					var id = (int) controllerSoftwareReader[0];
					var name = (string) controllerSoftwareReader[1];
					// A NULL version becomes an empty string, and the check below then skips the
					// row.
					var version = controllerSoftwareReader.IsDBNull(2) ? string.Empty : (string) controllerSoftwareReader[2];

					if (version != string.Empty)
					{
						ControllerVersionBase controllerVersion;
						// The version is parsed as the same kind as the reference list, so the
						// comparison below compares like with like.
						if (isControllerPackage)
						{
							controllerVersion = new ControllerPackageVersion(version);
						}
						else
						{
							controllerVersion = new ControllerApplicationVersion810(version);
						}

						// Flags a version only when some reference shares its Release and the
						// version compares lower. A version equal to or newer than that reference,
						// or whose release matches no entry, is not flagged.
						if (referenceControllers.Any(referenceController =>
							controllerVersion.Release == referenceController.Release &&
							controllerVersion < referenceController))
						{
							// Stores the string form of the parsed version, which is what appears
							// in the details.
							controllers.Add(new ControllerItem(id, name, controllerVersion.ToString()));
						}
					}
				}
			}

			return controllers;
		}

		private class ControllerItem : Item
		{
			public ControllerItem(int id, string name, string version) : base(id, name)
			{
				Version = version;
			}

			public string Version { get; }
		}
	}
}
