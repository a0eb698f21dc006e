using System.Windows.Controls;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl
    {
        /// <summary>
        /// Code-behind only; its bindings come from ProgressPresentationModel.
        /// </summary>
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
