using NLog;
using Zalmelin.Security.SecurityHealthCheck.Properties;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Validation;

/// <summary>
/// Passes when no recovery code was given, or when the given code opens the site's data
/// encryption key; a code that opens it is backed up for the next start.
/// </summary>
public class ValidRecoveryCodeCheck : IValidationCheck
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    private readonly SetupDetails m_setupDetails;

    public ValidRecoveryCodeCheck(SetupDetails setupDetails)
    {
        m_setupDetails = setupDetails;
    }

    public async Task<string> IsValid()
    {
        var recoveryCode = m_setupDetails.RecoveryCode;
        if (string.IsNullOrEmpty(recoveryCode?.Value))
        {
            return string.Empty;
        }

        try
        {
            await CryptoHelper.GetDEK(recoveryCode);
            recoveryCode.Backup();
            return string.Empty;
        }
        catch (Exception exception)
        {
            logger.Error(exception, "The recovery code did not open the data encryption key");
            return Resources.InvalidRecoveryCodeMessage;
        }
    }
}
