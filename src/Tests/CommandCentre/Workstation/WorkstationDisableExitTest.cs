/*
 * Reports local, undeleted workstations whose exit from Command Centre is disabled. DoTestAsync
 * only supplies the query and returns the task from DatabaseHelper.ExecuteQueryAndProcess. The
 * whole TestResult is therefore built inside GenerateResults as it reads the rows.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Workstation
{
	/// <summary>
	/// Checks for Workstations that have disabled exit from Command Centre.
	/// </summary>
	[TestID("2EB3E871-5072-45E3-96B5-F13F707D483A")]
	class WorkstationDisableExitTest : Test
	{
		public WorkstationDisableExitTest(ITestParams testParams) : base(testParams)
		{
		}

		protected override Category GetCategory()
		{
			return Category.ExtendedUnknown;
		}

		protected override string GetDescription()
		{
			return "Checks for Workstations that have disabled exit from Command Centre. If any such Workstations are found, the test is flagged with Low Severity.";
		}

		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity> {Severity.None, Severity.Low};
		}

		protected override Task<TestResult> DoTestAsync()
		{
			string query = @"SELECT ft.ID, ft.Name
													FROM Workstation ws
													INNER JOIN FTItem ft on ft.ID = ws.FTItemID
													WHERE ws.DisableExit = 1 AND ft.DeletionTime IS NULL and ft.HomeServerID = 0
													ORDER BY ft.Name";

			return DatabaseHelper.ExecuteQueryAndProcess(query, GenerateResults);
		}

		private async Task<TestResult> GenerateResults(SqlDataReader workstationDataReader)
		{
			var severity = Severity.None;
			ICollection<string> recommendations = new List<string>();
			IDictionary<string, object> summary = new Dictionary<string, object>();
			IDictionary<string, object> details = new Dictionary<string, object>();
			ICollection<Workstation> disabledExitWorkstations = new List<Workstation>();

			if (workstationDataReader.HasRows)
			{
				// Severity and the recommendation are set once, before reading, when any row
				// exists. Each row then adds one workstation, so the flagged count equals the
				// number of rows.
				severity = Severity.Low;
				recommendations.Add($"Review and ensure that exit is disabled only when necessary.");

				while (await workstationDataReader.ReadAsync())
				{
					// Positional reads follow ft.ID then ft.Name in the query.
					var id = (int)workstationDataReader[0];
					var name = (string)workstationDataReader[1];

					disabledExitWorkstations.Add(new Workstation(id, name));
				}
			}

			// Unlike the other checks here, the details entry is added even when the list is
			// empty, so both keys are present on a None result.
			var itemCount = disabledExitWorkstations.Count;
			summary.Add("Number of Workstations with disabled Command Centre exit", disabledExitWorkstations.Count);
			details.Add("Workstations with disabled Command Centre exit", disabledExitWorkstations);

			return new TestResult(itemCount, severity, recommendations, summary, details);
		}

		/// <summary>
		/// Subclass of Item with no added members, used as the element type of the details list.
		/// </summary>
		private class Workstation : Item
		{
			public Workstation(int id, string name) : base(id, name)
			{
			}
		}
	}
}
