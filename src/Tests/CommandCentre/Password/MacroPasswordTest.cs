/*
 * Finds command-line macros that run under a Windows account whose stored password is blank.
 * DoTestAsync first chooses how stored passwords are turned into text: AES decryption with a key
 * derived from the recovery code when HasRecoveryCodeEncryption is set, otherwise plain UTF-8
 * decoding. It then queries the qualifying macros and hands each password to that function in
 * ProcessMacroPasswords. Macros whose password comes out empty are collected as Macro items, and
 * one or more of them makes the result Critical. A failure on any row aborts the test with a
 * TestException naming the macro id.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Password;


[TestID("AE37888B-DA33-4C69-AD54-38459C167BD1")]
internal class MacroPasswordTest : PasswordTest
{
	private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

	public MacroPasswordTest(ITestParams testParams) : base(testParams) { }

	protected override Category GetCategory() => Category.Users;

	protected override string GetDescription() => "Checks for Macros that are running Command Line calls and have a Windows login with a blank password. " + "If any such Macros are found, the test is flagged with Critical Severity. From vEL7.70 this test can only be run if the site's Recovery Code is entered as it is needed for decryption.";

	protected override IReadOnlyCollection<Severity> GetPossibleSeverities() => new List<Severity> { Severity.None, Severity.Critical };

	protected override async Task<TestResult> DoTestAsync()
	{
		// The function is built before the query runs, so any key derivation happens once rather
		// than once per row.
		var decryptMacroPasswordFunc = await GetDecryptionFunction(HasRecoveryCodeEncryption);

		// The WHERE clause keeps only undeleted macros that meet all of these conditions:
		// UserStatus 1, a non-empty account, a password other than '0x', and at least one
		// MacroCommandLine row. The four columns are read by index 0 to 3 below.
		return await DatabaseHelper.ExecuteQueryAndProcess("SELECT ft.ID, ft.Name, m.UserAccount, m.UserPassword\n" +
			"FROM Macro m\n" +
			"INNER JOIN FTItem ft on ft.ID = m.FTItemID\n" +
			"WHERE m.UserStatus = 1 AND m.UserAccount != '' AND\n" +
			"m.UserPassword != '0x' AND ft.DeletionTime IS NULL AND\n" +
			"m.FTItemID in (SELECT mcl.FTItemID FROM MacroCommandLine mcl)",
			async macroPasswordDataReader => await ProcessMacroPasswords(macroPasswordDataReader, decryptMacroPasswordFunc), true);
	}
	/// <summary>
	/// The new modifier hides an inherited member of the same name. With recovery-code encryption,
	/// the returned lambda captures the derived key and AES-decrypts before UTF-8 decoding. Without
	/// it, the stored bytes are decoded directly.
	/// </summary>
	private new async Task<Func<byte[], Task<string>>> GetDecryptionFunction(bool hasRecoveryCodeEncryption)
	{
		if (hasRecoveryCodeEncryption)
		{
			var aesKey = await CryptoHelper.GetDEK(TestParams.RecoveryCode);
			return async encryptedPassword => Encoding.UTF8.GetString(await CryptoHelper.AesDecrypt(encryptedPassword, aesKey));
		}

		// Otherwise the password in the database is just a plain text string
		return encryptedPassword => Task.FromResult(Encoding.UTF8.GetString(encryptedPassword));
	}

	private async Task<TestResult> ProcessMacroPasswords(SqlDataReader macroPasswordDataReader, Func<byte[], Task<string>> decryptMacroPasswordsFunc)
	{
		var severity = Severity.None;
		ICollection<string> recommendations = new List<string>();
		IDictionary<string, object> summary = new Dictionary<string, object>();
		IDictionary<string, object> details = new Dictionary<string, object>();

		ICollection<Macro> blankPasswordMacros = new List<Macro>();
		// With no rows the loop is skipped, and the result is None severity with a count of 0.
		if (macroPasswordDataReader.HasRows)
		{
			while (await macroPasswordDataReader.ReadAsync())
			{
				int id = (int)macroPasswordDataReader[0];
				var name = (string)macroPasswordDataReader[1];
				var logon = (string)macroPasswordDataReader[2];
				var encryptedPassword = (byte[])macroPasswordDataReader[3];

				// A decryption or decoding failure is logged with the macro id and rethrown. As a
				// result, one unreadable row ends the whole test rather than being skipped.
				try
				{
					var decryptedPassword = await decryptMacroPasswordsFunc(encryptedPassword);
					if (string.IsNullOrEmpty(decryptedPassword))
					{
						blankPasswordMacros.Add(new Macro(id, name, logon));
					}
				}
				catch (Exception e)
				{
					logger.Error(e, $"Password Check failed for macro: {id}");
					throw new TestException($"Could not decrypt the password of the macro with id: {id}", e);
				}
			}
		}

		if (blankPasswordMacros.Any())
		{
			severity = Severity.Critical;
			recommendations.Add("Ensure that any accounts used for Command Line Macros are password protected.");
		}


		// For example, if three macros are returned and one decrypts to empty text, the count is 1
		// and the severity is Critical.
		var numberOfVulnerabilities = blankPasswordMacros.Count;

		summary.Add("Number of Macros with a blank password for Windows Login", blankPasswordMacros.Count);
		details.Add("Macros with a blank password for Windows Login", blankPasswordMacros);

		return new TestResult(numberOfVulnerabilities, severity, recommendations, summary, details);
	}

	/// <summary>
	/// Extends Item with the account logon. That logon is serialized under the JSON name "Username"
	/// when the flagged macros appear in the details.
	/// </summary>
	private class Macro : Item
	{
		[JsonProperty(PropertyName = "Username")]
		public string Logon { get; private set; }

		public Macro(int id, string name, string logon) : base(id, name)
		{
			Logon = logon;
		}
	}
}
