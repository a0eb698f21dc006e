using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
	/// <summary>
	/// Test to determine whether the license used is a Developer license, with serial number 95000-95999
	/// </summary>
	[TestID("2D6439FB-B51A-4613-B462-8CDEB613843B")]
	class DeveloperLicenseTest : Test
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The constructor for the <see cref="DeveloperLicenseTest"/> class.
        /// </summary>
        /// <param name="testParams">The parameters for the test.</param>
        public DeveloperLicenseTest(ITestParams testParams) : base(testParams) { }

		/// <inheritdoc />
		public override TestRunnability GetRunnability()
        {
			// The base result takes precedence. The version limit only turns a Runnable result
			// into VersionNotSupported.
			var baseRunnable = base.GetRunnability();

			// The license serial number can only be read beginning in 8.60,
			// so any version before that is unable to run the test.
            if (baseRunnable == TestRunnability.Runnable && TestParams.Version.Release < 860)
            {
                return TestRunnability.VersionNotSupported;
            }

            return baseRunnable;
        }

		/// <summary>
		/// Gets the category of the test.
		/// </summary>
		/// <returns>Returns the category of the test.</returns>
		protected override Category GetCategory()
		{
			return Category.Configuration;
		}

		/// <summary>
		/// Gets the name of the test.
		/// </summary>
		/// <returns>Returns the name of the test.</returns>
		public override string GetTestName()
		{
			return "License Serial Number Test";
		}

		/// <summary>
		/// Gets a description of the target and purpose of this test.
		/// </summary>
		/// <returns>Human-readable description of the test.</returns>
		protected override string GetDescription()
		{
			return "Checks the license file for developer or invalid license serial numbers. If an invalid license serial number is " +
				"found, the test is flagged with Critical Severity.";
		}

		/// <summary>
		/// Gets the possible severities for this test.
		/// </summary>
		/// <returns>A collection of the possible severities for this test.</returns>
		protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
		{
			return new List<Severity> { Severity.None, Severity.Critical };
		}

		/// <summary>
		/// Runs the implmentation of the test.
		/// </summary>
		/// <returns>Returns the result of the test.</returns>
		protected override async Task<TestResult> DoTestAsync()
		{
			var severity = Severity.None;
			var recommendations = new List<string>();
			var summary = new Dictionary<string, object>();
			var details = new Dictionary<string, object>();
			var serialNumber = string.Empty;

			try
			{
				// This is assigned before any parsing, so the catch block can still report
				// whatever string was read.
				serialNumber = LicenseHelper.GetSerialNumber();
				var invalidLicenseCount = 0;

				if (serialNumber != string.Empty)
				{
					// int.Parse throws on non-numeric text or overflow. That lands in the catch
					// and is reported as an invalid licence with Critical severity.
					var licenseNumber = int.Parse(serialNumber);
					// The license is a developer licese if it starts between 95000-95999            
					if (licenseNumber >= 95000 && licenseNumber <= 95999)
					{
						invalidLicenseCount = 1;
						severity = Severity.Critical;
						recommendations.Add($"Invalid license serial number in use (SerialNumber={licenseNumber}). Please request a new license file");
						summary.Add("Invalid site license serial number in use", invalidLicenseCount);
						details.Add("A license with and invalid serial number should not be used and a new license file is needed", licenseNumber);
					}
					else
					{
						// A valid serial adds a summary entry with a null value and leaves
						// severity at None.
						summary.Add("License serial number is valid", null);
					}
				}
				else
				{
					// An empty serial is treated the same as an unreadable one, through the catch
					// block below.
					throw new Exception("Empty license string from license file");
				}
			}
			catch (Exception exception)
			{
				logger.Error(exception.ToString());
				severity = Severity.Critical;
				recommendations.Add($"Invalid license serial number (SerialNumber={serialNumber}). Please request a new license file");
				summary.Add("Invalid license in use", 1);
				details.Add("Invalid license serial number found and a new license file is needed", serialNumber);
			}

			// The flagged count is 1 for any Critical result and 0 otherwise. Task.FromResult only
			// satisfies the async signature.
			return await Task.FromResult(new TestResult(severity == Severity.None ? 0 : 1, severity, recommendations, summary, details));
		}
	}
}
