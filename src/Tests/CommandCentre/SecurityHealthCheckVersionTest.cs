using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Properties;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
	/// <summary>
	/// Checks if the current version of SecurityHealthCheckTool is less than one year old.
	/// It is to check whether the user is using an updated version of the tool (data may not be accurate otherwise) or not.
	/// </summary>
	[TestID("9898BF8D-6F39-488F-845E-40269B9E6F09")]
	class SecurityHealthCheckVersionTest : Test
	{
		public SecurityHealthCheckVersionTest(ITestParams testParams) : base(testParams)
		{
		}

		protected override Category GetCategory()
		{
			return Category.Configuration;
		}

		protected override string GetDescription()
		{
			return "If the Security Health Check version was released 12 months ago (or more) from today's date, the test is flagged with Medium Severity. If it was released between 6 and 12 months ago from today's date the test is flagged with Low Severity.";
		}

		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity> { Severity.None, Severity.Low, Severity.Medium };
		}

		protected override Task<TestResult> DoTestAsync()
		{
			Severity severity = Severity.None;
			ICollection<string> recommendations = new List<string>();
			IDictionary<string, object> summary = new Dictionary<string, object>();
			IDictionary<string, object> details = new Dictionary<string, object>();

			// this is the client tool version
			var version = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName).FileVersion;
			//Defining format provider to avoid FormatExceptions depending on UIC
			var date = DateTime.ParseExact(Resources.BuildDate.Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture);

			var passedTimeInMonths = DateTime.Now.PassedTimeInMonths(date);
			// Counts as one flagged item once six or more months have passed; 12 months or more
			// raises severity to Medium. For example, 8 months gives one item at Low.
			int flaggedItems = Convert.ToInt32(passedTimeInMonths >= 6);
			if (passedTimeInMonths >= 12)
			{
				severity = Severity.Medium;
			}
			else if (passedTimeInMonths >= 6)
			{
				severity = Severity.Low;
			}

			if (flaggedItems > 0)
			{
				recommendations.Add($"Upgrade to the latest version of the Security Health Check.");
				details.Add($"Security Health Check version", version);
				details.Add($"Security Health Check release date", date.ToShortDateString());
			}

			// True only when nothing was flagged, that is, under six months.
			summary.Add("The Security Health Check version is up to date", flaggedItems == 0);

			TestResult testResult = new TestResult(flaggedItems, severity, recommendations, summary, details);
			return Task.FromResult(testResult);
		}
	}
}
