using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
	/// <summary>
	/// Test to determine whether the license used is a Developer license, with serial number 95000-95999
	/// </summary>
	[TestID("8C6B93D0-DE48-4DD2-A0CA-CC97FF6769E3")]
	class DeveloperSiteSerialNumberTest : Test
	{
		/// <summary>
		/// The constructor for the <see cref="DeveloperSiteSerialNumberTest"/> class.
		/// </summary>
		/// <param name="testParams">The parameters for the test.</param>
		public DeveloperSiteSerialNumberTest(ITestParams testParams) : base(testParams) { }

		/// <summary>
		/// Gets the category of the test.
		/// </summary>
		/// <returns>Returns the category of the test.</returns>
		protected override Category GetCategory()
		{
			return Category.ExtendedUnknown;
		}

		/// <summary>
		/// Gets a description of the target and purpose of this test.
		/// </summary>
		/// <returns>Human-readable description of the test.</returns>
		protected override string GetDescription()
		{
			return "Checks whether Command Centre uses a developer site serial number. If so, the test is flagged with High Severity.";
		}

		/// <summary>
		/// Gets the possible severities for this test.
		/// </summary>
		/// <returns>A collection of the possible severities for this test.</returns>
		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity> { Severity.None, Severity.High };
		}

		/// <summary>
		/// Runs the implmentation of the test.
		/// </summary>
		/// <returns>Returns the result of the test.</returns>
		protected override async Task<TestResult> DoTestAsync()
		{
			var flaggedItemCount = 0;
			var severity = Severity.None;
			var recommendations = new List<string>();
			var summary = new Dictionary<string, object>();
			var details = new Dictionary<string, object>();

			// Convert.ToInt32 turns a DBNull result into 0, which falls outside the developer
			// range and is not flagged.
			var serialNumber = Convert.ToInt32(await DatabaseHelper.ExecuteScalar("SELECT SiteSerialNumber FROM SingleValues", true));
			// The range is inclusive at both ends, so 95000 and 95999 are both flagged, while
			// 94999 and 96000 are not.
			var isDeveloperLicense = serialNumber >= 95000 && serialNumber <= 95999;

			if (isDeveloperLicense)
			{
				flaggedItemCount = 1;
				severity = Severity.High;
				recommendations.Add("Do not use a developer license");
			}

			summary.Add("Using developer license", isDeveloperLicense);
			// The serial is reported even when it is not flagged. The details dictionary stays
			// empty in every case.
			summary.Add("Site Serial Number", serialNumber);
			
			return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
		}
	}
}
