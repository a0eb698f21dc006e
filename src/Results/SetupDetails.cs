using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    /// <summary>
    /// What the setup screen gathers for a run, handed to every test as its parameters.
    /// </summary>
    public class SetupDetails : ITestParams
    {
        public CommandCentreVersion Version { get; set; }

        public EncryptedRecoveryCode RecoveryCode { get; set; }

        /// <summary>
        /// Empty for a server run; any path makes the run a workstation-only run.
        /// </summary>
        public IEnumerable<string> WorkstationInstallationPaths { get; set; } = [];

        public IReadOnlyList<Device> DeviceTree { get; set; }

        public string DeviceTreeGenerationTime { get; set; }

        /// <summary>
        /// A shallow copy: the copy shares the recovery code, paths and device tree.
        /// </summary>
        public SetupDetails Copy() => (SetupDetails)MemberwiseClone();
    }
}
