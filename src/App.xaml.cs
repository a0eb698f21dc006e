using System.Windows;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck
{
    /// <summary>
    /// Reads the command line, then opens the disclaimer.
    /// </summary>
    public partial class App : Application
    {
        public static RuntimeOptions RuntimeOptions { get; private set; } = new RuntimeOptions();

        /// <summary>
        /// True when the registry shows a server installation: the server's key with an install
        /// type other than a workstation's.
        /// </summary>
        public static bool HasCommandCentreServer =>
            RegistryHelper.GetCommandCentreRegistryValue(RegistryHelper.InstallPath) != null
            && RegistryHelper.GetCommandCentreRegistryValue(RegistryHelper.InstallType) as int? != UI.Setup.SetupPresenter.WorkstationInstationType;

        protected override void OnStartup(StartupEventArgs e)
        {
            RuntimeOptions = RuntimeOptions.Parse(e.Args);
            base.OnStartup(e);
        }
    }
}
