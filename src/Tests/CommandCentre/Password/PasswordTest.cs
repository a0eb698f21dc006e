using System.Text;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Password;

/// <summary>
/// Base of the checks that read stored passwords. From release 7.70 the passwords are encrypted
/// with a key that only the site's recovery code opens, so those checks need the code.
/// </summary>
internal abstract class PasswordTest : Test
{
    /// <summary>
    /// The first release that encrypts stored passwords with the recovery code.
    /// </summary>
    private const int RecoveryCodeEncryptionRelease = 770;

    protected PasswordTest(ITestParams testParams) : base(testParams) { }

    protected bool HasRecoveryCodeEncryption => TestParams.Version?.Release >= RecoveryCodeEncryptionRelease;

    /// <summary>
    /// A runnable check with recovery code encryption and no recovery code reports
    /// UnspecifiedParams; any other state from the base passes through unchanged.
    /// </summary>
    public override TestRunnability GetRunnability()
    {
        var runnability = base.GetRunnability();
        if (runnability == TestRunnability.Runnable && HasRecoveryCodeEncryption && string.IsNullOrEmpty(TestParams.RecoveryCode?.Value))
        {
            return TestRunnability.UnspecifiedParams;
        }

        return runnability;
    }

    /// <summary>
    /// Decrypts a stored password the way the release stores it: with the key the recovery code
    /// opens from 7.70, and with the site serial before.
    /// </summary>
    protected async Task<Func<byte[], Task<string>>> GetDecryptionFunction(bool hasRecoveryCodeEncryption)
    {
        if (hasRecoveryCodeEncryption)
        {
            // >= v7.70
            var aesKey = await CryptoHelper.GetDEK(TestParams.RecoveryCode);
            return async encryptedPassword =>
            {
                // The decrypted bytes are read as UTF-8. A password that decrypts to zero
                // bytes becomes an empty string and is flagged as blank.
                return Encoding.UTF8.GetString(await CryptoHelper.AesDecrypt(encryptedPassword, aesKey));
            };
        }
        else
        {
            // < v7.70
            var scrambledSerial = 0;
            try
            {
                // A missing Serial value unboxes as null and throws, as does a non-int value.
                // Either case is rethrown as a TestException so the test fails with a clear
                // reason.
                scrambledSerial = (int)RegistryHelper.GetCommandCentreRegistryValue("Serial");
                return encryptedPassword =>
                {
                    // The int Serial is reinterpreted as uint, so a negative registry value
                    // keeps its bit pattern.
                    return Task.FromResult(Encrypt32.DecryptPassword(encryptedPassword, (uint)scrambledSerial));
                }; 
            }
            catch (Exception ex)
            {
                throw new TestException("Could not retrieve 'Serial' from Command Centre Registry", ex);
            }
        }
    }
}
