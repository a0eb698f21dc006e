/*
 * Implemented by SetupDetails, whose settable properties fill these read-only views, so a test
 * reads the setup screen's values through getters only.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.Base;

/// <summary>
/// The inputs every test reads.
/// </summary>
public interface ITestParams
{
    CommandCentreVersion Version { get; }

    EncryptedRecoveryCode RecoveryCode { get; }

    IReadOnlyList<Device> DeviceTree { get; }

    IEnumerable<string> WorkstationInstallationPaths { get; }
}
