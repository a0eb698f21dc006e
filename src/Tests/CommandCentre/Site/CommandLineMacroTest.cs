using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
	/// <summary>
	/// Tests whether any Macros are executing one or more command lines statements. 
	/// </summary>
	[TestID("80A07EA6-3FB7-44E0-A58E-262E15460B45")]
	class CommandLineMacroTest : Test
	{
		/// <summary>
		/// The constructor for the <see cref="CommandLineMacroTest"/> class.
		/// </summary>
		/// <param name="testParams">The parameters for the test.</param>
		public CommandLineMacroTest(ITestParams testParams) : base(testParams) { }

		/// <summary>
		/// Gets the category of the test.
		/// </summary>
		/// <returns>Returns the category of the test.</returns>
		protected override Category GetCategory()
		{
			return Category.Configuration;
		}

		/// <summary>
		/// Gets a description of the target and purpose of this test.
		/// </summary>
		/// <returns>Human-readable description of the test.</returns>
		protected override string GetDescription()
		{
			return "Checks whether any Macros are executing one or more command line statements. If any such " +
				"Macros are found, the test is flagged with Information Severity.";

		}

		/// <summary>
		/// Gets the possible severities for this test.
		/// </summary>
		/// <returns>A collection of the possible severities for this test.</returns>
		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity> { Severity.None, Severity.Info };
		}

		/// <summary>
		/// Runs the implmentation of the test.
		/// </summary>
		/// <returns>Returns the result of the test.</returns>
		protected override async Task<TestResult> DoTestAsync()
		{
			// Older schemas have no DisableCommandLineMacros column. In that case the global
			// switch is skipped and the macros are always inspected.
			if (await DatabaseHelper.IsValidColumn("SingleValues", "DisableCommandLineMacros"))
			{
				// Check whether the global option to disable CLM's has been enforced
				if (Convert.ToBoolean(await DatabaseHelper.ExecuteScalar("SELECT DisableCommandLineMacros FROM SingleValues")))
				{
					var clmDisabledSummary = new Dictionary<string, object>
					{
						{ "Site has disabled command line Macros", true }
					};

					// When the site-wide switch is on, the test returns early with None severity
					// and empty details, and no macro tables are queried.
					return new TestResult(0, Severity.None, new List<string>(), clmDisabledSummary, new Dictionary<string, object>());
				} 
			}

			// The join to MacroCommandLine keeps only macros with at least one command line. GROUP
			// BY collapses the one row per command line down to one row per macro.
			const string query = @"SELECT m.FTItemID, ft.Name, m.UserAccount
									FROM Macro m
									INNER JOIN FTItem ft on ft.ID = m.FTItemID
									INNER JOIN MacroCommandLine mcl on m.FTItemID = mcl.FTItemID
									WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0 
									GROUP BY m.FTItemID, ft.Name, m.UserAccount
									ORDER BY ft.Name";

				return await DatabaseHelper.ExecuteQueryAndProcess(query, GenerateResults);
		}

		private static string GetCommandLineMacrosQuery(int macroId)
		{
			// The id is an int read from the database, so interpolating it cannot inject text.
			// Commands are returned in CommandLineID order.
			return $@"SELECT mcl.CommandLineID, mcl.CommandLine, mcl.CommandArgument
								FROM MacroCommandLine mcl
								WHERE mcl.FTItemID = {macroId} 
								ORDER BY mcl.CommandLineID ASC";
		}

		private async Task<TestResult> GenerateResults(System.Data.SqlClient.SqlDataReader macroDataReader)
		{
			var severity = Severity.None;
			var recommendations = new List<string>();
			var summary = new Dictionary<string, object>();
			var details = new Dictionary<string, object>();
			var macros = new List<Macro>();

			if (macroDataReader.HasRows)
			{
				severity = Severity.Info;
				recommendations.Add("Limit the use of Command Line Macros.");

				while (await macroDataReader.ReadAsync())
				{
					var id = (int)macroDataReader[0];
					var name = (string)macroDataReader[1];
					// This is a direct cast, so a NULL UserAccount column would throw here rather
					// than give null.
					var userAccount = (string)macroDataReader[2];

					// This runs a separate query for each macro while the outer reader is still
					// open. The database helper must therefore allow a second query during the
					// outer read.
					var commandLineCalls = await DatabaseHelper.ExecuteQueryAndProcess(GetCommandLineMacrosQuery(id), ProcessCommandLineCallsForMacro);

					macros.Add(new Macro(id, name, userAccount, commandLineCalls));
				}
			}

			// Each macro counts once, however many command lines it has.
			var flaggedItemCount = macros.Count;

			summary.Add("Number of Macros with Command-line calls", macros.Count);
			// This long sentence is the details key, so it appears as the heading above the macro
			// list in the output.
			details.Add("While these may be setup for specific purposes and is a feature of Command Centre these could be setup to breach the windows privileges' on the server so they should be checked to ensure they are doing what they should.", macros);

			return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
		}

		private async Task<ICollection<CommandLineCalls>> ProcessCommandLineCallsForMacro(System.Data.SqlClient.SqlDataReader commandLineCallDataReader)
		{
			var commandLineMacros = new List<CommandLineCalls>();

			// No rows gives an empty collection rather than null.
			while (await commandLineCallDataReader.ReadAsync())
			{
				var cmdLineId = (int)commandLineCallDataReader[0];
				var command = (string)commandLineCallDataReader[1];
				// The direct casts mean a NULL CommandLine or CommandArgument would throw
				// InvalidCastException.
				var arguments = (string)commandLineCallDataReader[2];

				commandLineMacros.Add(new CommandLineCalls(cmdLineId, command, arguments));
			}

			return commandLineMacros;
		}

		/// <summary>
		/// Class that represents Macro in Command Cenre that has Command Line calls in it
		/// </summary>
		private class Macro : Item
		{
			/// <summary>
			/// The user account of the Macro
			/// </summary>
			[JsonProperty(PropertyName = "User Account", Order = 1)]
			public string UserAccount { get; }

			/// <summary>
			/// A collection of CommandLineCalls
			/// </summary>
			[JsonProperty(PropertyName = "Command Line Macros", Order = 2)]
			public ICollection<CommandLineCalls> CommandLineCalls { get; }

			/// <summary>
			/// Constructor for the Macro class
			/// </summary>
			/// <param name="id">The id of the Macro</param>
			/// <param name="name">The name of the Macro</param>
			/// <param name="commandLineCalls">A collection of CommandLineCalls</param>
			public Macro(int id, string name, string userAccount, ICollection<CommandLineCalls> commandLineCalls) : base(id, name)
			{
				UserAccount = userAccount;
				CommandLineCalls = commandLineCalls;
			}
		}

		private class CommandLineCalls
		{
			/// <summary>
			/// Command called by the Macro
			/// </summary>
			public string Command { get; }

			/// <summary>
			/// Arguments provided to the Command in the Macro
			/// </summary>
			public string Arguments { get; }

			/// <summary>
			/// The ID of the line in the Macro
			/// </summary>
			[JsonProperty(PropertyName = "Command Id")]
			public int CommandId { get; }

			/// <summary>
			/// The constructor of the CommandLineCalls class
			/// </summary>
			/// <param name="id">The id of the command line</param>
			/// <param name="command">The command of the command line</param>
			/// <param name="arguments">The arguments of the command line</param>
			public CommandLineCalls(int id, string command, string arguments)
			{
				CommandId = id;
				Command = command;
				Arguments = arguments;
			}
		}
	}
}
