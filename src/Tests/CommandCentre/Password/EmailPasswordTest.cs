/*
 * Checks whether the enabled incoming and outgoing email notification accounts have a blank
 * password. A data-encryption key is derived from the recovery code before the settings are
 * queried, and the query callback passes that key to ProcessEmailPasswords. ProcessEmailPasswords
 * calls IsBlank only for each enabled direction. Any decryption failure becomes a TestException,
 * so the test fails instead of producing a result. The severity is Critical when at least one
 * enabled password decrypts to empty text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Password;

[TestID("52D727F7-D09B-4747-9B27-AFB03A773C39")]
internal class EmailPasswordTest : PasswordTest
{
	/// <summary>
	/// Incremented in IsBlank each time a password cannot be decrypted, just before the wrapped
	/// exception is rethrown.
	/// </summary>
	private int NumberOfErrors { get; set; }
	public EmailPasswordTest(ITestParams testParams) : base(testParams) { }
	protected override Category GetCategory() => Category.ExtendedUnknown;

	protected override string GetDescription() =>
		"Checks for blank passwords associated with ingoing/outgoing email notifications. " +
		"If either of them is enabled and has a blank password, the test is flagged with Critical Severity. " +
		"From vEL7.70 this test can only be run if the site's Recovery Code is entered as it is needed for decryption.";

	protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity> { Severity.None, Severity.Critical };

	protected override async Task<TestResult> DoTestAsync()
	{
		// The key is derived once, before the query runs, and captured by the callback, so both
		// stored passwords are decrypted with the same key.
		var aesKey = await CryptoHelper.GetDEK(TestParams.RecoveryCode);
		// ProcessEmailPasswords reads these six columns by index 0 to 5, so the SELECT list order
		// must match those reads.
		return await DatabaseHelper.ExecuteQueryAndProcess("SELECT sv.NotifyEmailInEnabled, sv.NotifyEmailInAccount, sv.NotifyEmailInPassword, " +
			"sv.NotifyEmailOutEnabled, sv.NotifyEmailOutAccount, sv.NotifyEmailOutPassword " +
			"FROM SingleValues sv", async emailPasswordDataReader => await ProcessEmailPasswords(aesKey, emailPasswordDataReader), true);
	}

	private async Task<TestResult> ProcessEmailPasswords(byte[] aesKey, SqlDataReader emailPasswordDataReader)
	{
		var severity = Severity.None;
		ICollection<string> recommendations = new List<string>();
		IDictionary<string, object> summary = new Dictionary<string, object>();
		IDictionary<string, object> details = new Dictionary<string, object>();

		// Only the first row of SingleValues is read, and the casts below assume that row is
		// present.
		await emailPasswordDataReader.ReadAsync();
		var hasIncomingEnabled = Convert.ToBoolean(emailPasswordDataReader[0]);
		var incomingLogon = (string)emailPasswordDataReader[1];
		var incomingPassword = (byte[])emailPasswordDataReader[2];

		var hasOutgoingEnabled = Convert.ToBoolean(emailPasswordDataReader[3]);
		var outgoingLogon = (string)emailPasswordDataReader[4];
		var outgoingPassword = (byte[])emailPasswordDataReader[5];

		// The && short-circuits, so a disabled direction is never decrypted and counts as not
		// blank. For example, incoming disabled with an empty stored password gives ingoingIsBlank
		// false.
		var ingoingIsBlank = hasIncomingEnabled && await IsBlank(aesKey, incomingPassword);
		var outgoingIsBlank = hasOutgoingEnabled && await IsBlank(aesKey, outgoingPassword);
		var hasEncryptedBlankPassword = hasIncomingEnabled && ingoingIsBlank || hasOutgoingEnabled && outgoingIsBlank;
		if (hasEncryptedBlankPassword)
		{
			severity = Severity.Critical;
			recommendations.Add("Ensure that any accounts used for email notifications are password protected.");
		}

		// Each blank direction adds one, so the count is 0, 1 or 2. If both directions are enabled
		// and blank, the count is 2.
		var numberOfVulnerabilities = (ingoingIsBlank ? 1 : 0) + (outgoingIsBlank ? 1 : 0);

		// The summary holds only the two blank flags, while the details also record each
		// direction's enabled flag and logon.
		summary.Add("Blank password for incoming Email Notifications", ingoingIsBlank);
		summary.Add("Blank password for outgoing Email Notifications", outgoingIsBlank);
		details.Add("Incoming Email Notifications enabled", hasIncomingEnabled);
		details.Add("Incoming Email Notifications logon", incomingLogon);
		details.Add("Blank Incoming Email Notifications password", ingoingIsBlank);
		details.Add("Outgoing Email Notifications enabled", hasOutgoingEnabled);
		details.Add("Outgoing Email Notifications logon", outgoingLogon);
		details.Add("Blank Outgoing Email Notifications password", outgoingIsBlank);

		return new TestResult(numberOfVulnerabilities, severity, recommendations, summary, details);
	}

	/// <summary>
	/// Decrypts the password with the AES key and decodes the bytes as UTF-8. It returns true only
	/// when the resulting string is empty. Any failure is written to the console, counted, and
	/// rethrown as a TestException that keeps the original as its inner exception.
	/// </summary>
	private async Task<bool> IsBlank(byte[] aesKey, byte[] password)
	{
		try
		{
			return string.IsNullOrEmpty(System.Text.Encoding.UTF8.GetString(await CryptoHelper.AesDecrypt(password, aesKey)));
		}
		catch (Exception e)
		{
			Console.WriteLine("Password Check failed for password.");
			Console.WriteLine(e);
			NumberOfErrors++;
			throw new TestException("Could not decrypt an email notification password", e);
		}
	}
}
