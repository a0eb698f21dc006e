using System.Data.SqlClient;
using NLog;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Password;

/// <summary>
/// Base of the checks that look for operators whose password can be guessed. Each operator that
/// may log on to the server is flagged once when any candidate password equals its own.
/// </summary>
internal abstract class OperatorPasswordTest : PasswordTest
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    protected OperatorPasswordTest(ITestParams testParams) : base(testParams) { }

    protected override Category GetCategory() => Category.Users;

    /// <summary>
    /// The passwords to compare with the operator's own.
    /// </summary>
    protected abstract IEnumerable<string> GetPasswordsToCheckFor(Operator op);

    protected abstract TestResult GenerateResults(ICollection<Operator> flaggedPasswordOperators);

    protected override async Task<TestResult> DoTestAsync()
    {
        var decryptOperatorPasswordFunc = await GetDecryptionFunction(HasRecoveryCodeEncryption);
        // Only live operators that may log on to the server are checked, sorted by name.
        var flaggedOperators = await DatabaseHelper.ExecuteQueryAndProcess(@"SELECT ft.ID, ft.Name, c.FirstName, c.LastName, op.LogonName, op.EncryptedPassword
									FROM Operator op
									INNER JOIN Cardholder c on c.FTItemID = op.FTItemID
									INNER JOIN FTItem ft on ft.ID = op.FTItemID
									WHERE op.AllowCommandCentreLogon = 1 AND ft.DeletionTime IS NULL
									ORDER BY ft.Name",
            operatorDataReader => ProcessOperatorPasswords(operatorDataReader, decryptOperatorPasswordFunc), true);

        return GenerateResults(flaggedOperators);
    }

    private async Task<ICollection<Operator>> ProcessOperatorPasswords(SqlDataReader operatorDataReader, Func<byte[], Task<string>> decryptOperatorPasswordFunc)
    {
        var flaggedOperators = new List<Operator>();
        while (await operatorDataReader.ReadAsync())
        {
            var op = new Operator((int)operatorDataReader[0], (string)operatorDataReader[1], operatorDataReader[2] as string ?? string.Empty,
                operatorDataReader[3] as string ?? string.Empty, operatorDataReader[4] as string ?? string.Empty);
            try
            {
                // A NULL stored password reads as blank.
                var password = operatorDataReader[5] is byte[] encryptedPassword ? await decryptOperatorPasswordFunc(encryptedPassword) : string.Empty;
                if (GetPasswordsToCheckFor(op).Contains(password))
                {
                    flaggedOperators.Add(op);
                }
            }
            catch (Exception ex)
            {
                // A password that fails to decrypt is logged and fails the test, since it can't
                // be compared.
                logger.Error(ex, $"Failed to decrypt the password of the Operator with id: {op.Id}");
                throw new TestException($"Could not decrypt the password of the Operator with id: {op.Id}", ex);
            }
        }

        return flaggedOperators;
    }

    /// <summary>
    /// An operator as reported in the results; its password is never kept.
    /// </summary>
    protected class Operator : Item
    {
        public Operator(int id, string name, string firstName, string lastName, string logonName) : base(id, name)
        {
            FirstName = firstName;
            LastName = lastName;
            LogonName = logonName;
        }

        public string FirstName { get; }

        public string LastName { get; }

        public string LogonName { get; }
    }
}
