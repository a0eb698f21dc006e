using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
	/// <summary>
	/// Tests whether Access Zones permit Code Only access schedules.
	/// </summary>
	[TestID("060C9E33-08A2-4F03-8898-495CF2549FE6")]
	class CodeOnlyAccessScheduleTest : Test
	{
		/// <summary>
		/// The constructor for the <see cref="CodeOnlyAccessScheduleTest"/> class.
		/// </summary>
		/// <param name="testParams">Paramters for the test</param>
		public CodeOnlyAccessScheduleTest(ITestParams testParams) : base(testParams) { }

		/// <summary>
		/// Gets the category of this test.
		/// </summary>
		/// <returns>Returns the category of the test.</returns>
		protected override Category GetCategory()
		{
			return Category.Configuration;
		}

		/// <summary>
		/// Gets a value indicating whether this test can be run.
		/// Runs the base class method and then determines
		/// if this test is specific to AACS and returns false if so.
		/// </summary>
		/// <param name="runningProfiles">The collection of profiles that are purchased.</param>
		/// <returns></returns>
		public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
		{
			// Any running AACS profile excludes this test before the base profile check is
			// consulted.
			if (runningProfiles.Any(p => p.HasAacsProfile()))
			{
				return false;
			}

			return base.ContainsProfile(runningProfiles);
		}

		/// <summary>
		/// Gets a description of the target and purpose of this test.
		/// </summary>
		/// <returns>Returns a human-readable description.</returns>
		protected override string GetDescription()
		{
			return "Checks for Access Zones associated with schedules that allow Code Only access. If any are found, " +
				"the test is flagged with Medium Severity.";
		}

		/// <summary>
		/// Gets the possible values for this test.
		/// </summary>
		/// <returns>Returns the possible values for this test.</returns>
		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity> { Severity.None, Severity.Medium };
		}

		/// <summary>
		/// Executes the test itself.
		/// </summary>
		/// <returns>The result of the test.</returns>
		protected override Task<TestResult> DoTestAsync()
		{
			// These state lists are spliced into the query as SQL IN lists, so they must keep
			// their parenthesised, comma-separated form.
			string statesCondition712AndEarlier = "(6, 7)";
			string statesConditionLater = "(8, 9, 10)";

			// The {0} placeholder receives one of the state lists above. Only live items homed on
			// this server (HomeServerID 0, not deleted) count, whether the zone is reached through
			// a door relation or a lift car level.
			const string query = @"SELECT DISTINCT ft.ID, ft.Name
									FROM AccessZone az
									INNER JOIN FTItem ft on ft.ID = az.FTItemID
									INNER JOIN SiteItem si on si.FTItemID = az.FTItemID
									INNER JOIN ScheduleEntry se on se.ScheduleID = si.ScheduleID
									WHERE ft.HomeServerID = 0 AND ft.DeletionTime IS NULL AND se.State in {0} AND 
										(az.FTItemID in 
											(SELECT dr.RelatedItemID 
											 FROM DoorRelation dr
											 INNER JOIN FTItem dft on dft.ID = dr.DoorID
											 WHERE dr.RelationCode in (3,4) and dft.HomeServerID = 0 and dft.DeletionTime IS NULL)
										 or
										 az.FTItemID in 
											(SELECT lcl.AccessZoneID
											 FROM LiftCarLevel lcl
											 INNER JOIN FTItem lcft on lcft.ID = lcl.LiftCarID
											 WHERE lcft.HomeServerID = 0 AND lcft.DeletionTime IS NULL)
										)
										ORDER BY ft.Name";

			// The state list is chosen by release number and inserted with string.Format. Both
			// lists are constants, so no outside input reaches the SQL text.
			return DatabaseHelper.ExecuteQueryAndProcess(
				string.Format(query, TestParams.Version.Release <= 730 ? statesCondition712AndEarlier : statesConditionLater),
				GenerateResults);
		}

		private async Task<TestResult> GenerateResults(System.Data.SqlClient.SqlDataReader accessZoneDataReader)
		{
			var severity = Severity.None;
			var recommendations = new List<string>();
			var summary = new Dictionary<string, object>();
			var details = new Dictionary<string, object>();
			var codeOnlyAccessZones = new List<AccessZone>();

			// HasRows is checked before reading, so one or more matching zones always gives Medium
			// severity and one recommendation. No rows gives None with an empty zone list.
			if (accessZoneDataReader.HasRows)
			{
				severity = Severity.Medium;
				recommendations.Add("Remove Code Only access where practical.");

				while (await accessZoneDataReader.ReadAsync())
				{
					// The column order follows the SELECT list: ID at index 0 and Name at index 1.
					var id = (int)accessZoneDataReader[0];
					var name = (string)accessZoneDataReader[1];

					codeOnlyAccessZones.Add(new AccessZone(id, name));
				}
			}

			// The flagged item count is the number of zones, so three zones found gives a count of
			// three.
			int numZones = codeOnlyAccessZones.Count;

			summary.Add("Number of Code Only Access Zones", codeOnlyAccessZones.Count);
			details.Add("Code Only Access Zones", codeOnlyAccessZones);

			return new TestResult(numZones, severity, recommendations, summary, details);
		}

		/// <summary>
		/// Represents an AccessZone in Command Centre
		/// </summary>
		private class AccessZone : Item
		{
			/// <summary>
			/// Constructor for an AccessZone.
			/// </summary>
			/// <param name="id">Id of the acess zone.</param>
			/// <param name="name">Name of the access zone.</param>
			public AccessZone(int id, string name) : base(id, name) {}
		}
	}
}
