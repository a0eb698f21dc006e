/*
 * Bindable data for the about window. TotalTestCount raises a change notification on every set,
 * including null. Version formats the executing assembly's version with a two-digit minor and
 * four-digit build, so 3.5.42 becomes "v3.05.0042".
 */
using System.Reflection;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    internal class AboutWindowPresentationModel : PresentationModel
    {
        private int? m_totalTestCount;

        public int? TotalTestCount {
            get => m_totalTestCount;
            set {
                m_totalTestCount = value;
                OnPropertyChanged(nameof(TotalTestCount));
            }
        }

        public string Version {
            get {
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                return $"v{version.Major}.{version.Minor.ToString("D2")}.{version.Build.ToString("D4")}";
            }
        }
    }
}
