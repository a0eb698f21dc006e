using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
	/// <summary>
	/// Tests whether Email Notifications are correctly configured to use encryption.
	/// </summary>
	[TestID("608ABAB0-1A81-4758-AB7C-4DA5FF4269B7")]
	class IncomingEmailEncryptionTest : Test
	{
		/// <summary>
		/// The constructor for the <see cref="IncomingEmailEncryptionTest"/> class.
		/// </summary>
		/// <param name="testParams">Paramters for the test.</param>
		public IncomingEmailEncryptionTest(ITestParams testParams) : base(testParams) {}

		/// <inheritdoc />
		public override TestRunnability GetRunnability()
		{
			// Versions below 8.30 are rejected before the base runnability is consulted.
			var version830 = new CommandCentreVersion(830, 0);
			if (TestParams.Version < version830)
			{
				return TestRunnability.VersionNotSupported;
			}

			return base.GetRunnability();
		}

		/// <summary>
		/// Gets the category of the test.
		/// </summary>
		/// <returns>Returns the category of the test.</returns>
		protected override Category GetCategory()
		{
			return Category.ServerSettings;
		}

		/// <summary>
		/// Gets a description of the target and purpose of this test.
		/// </summary>
		/// <returns>Human-readable description of the test.</returns>
		protected override string GetDescription()
		{
			return "Checks to ensure that Incoming Email Notifications are configured to use encryption. If " +
				"Email Notifications are enabled and the 'SSL' and 'Validate Server Certificate' options are not enabled, " +
				"the test is flagged with High Severity.";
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
		/// Executes the test itself.
		/// </summary>
		/// <returns>The result of the test.</returns>
		protected override async Task<TestResult> DoTestAsync()
		{
			var flaggedItemCount = 0;
			var severity = Severity.None;
			var recommendations = new List<string>();
			var summary = new Dictionary<string, object>();
			var details = new Dictionary<string, object>();

			// If incoming email notifications are not enabled, then no need to proceed
			if (!await DatabaseHelper.QueryBool("SingleValues", "NotifyEmailInEnabled"))
			{
				return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
			}

			var sslEnabled = await DatabaseHelper.QueryBool("SingleValues", "NotifyEmailInSSL");

			if (!sslEnabled)
			{
				severity = Severity.High;
				recommendations.Add("When using Email Notifications, enable encryption using the 'SSL' option.");
				details.Add("Server Settings > Incoming Email => Use SSL", sslEnabled);
				flaggedItemCount++;
			}

			// Older schemas lack the certificate-validation column, so only the SSL setting can be
			// flagged there.
			if (await DatabaseHelper.IsValidColumn("SingleValues", "NotifyEmailInCertValidation"))
			{
				var certValidationEnabled = await DatabaseHelper.QueryBool("SingleValues", "NotifyEmailInCertValidation");

				if (!certValidationEnabled)
				{
					// Each failed setting adds one to the flagged count, so SSL off and validation
					// off together give two. Severity stays High either way.
					severity = Severity.High;
					recommendations.Add("When using Email Notifications, enable certificate validation using the 'Validate Server Certificate' option.");
					details.Add("Server Settings > Incoming Email => Validate Server Certificate", certValidationEnabled);
					flaggedItemCount++;
				}
			}

			return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
		}
	}
}
