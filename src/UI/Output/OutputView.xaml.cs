using System.Windows.Controls;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    /// <summary>
    /// Interaction logic for OutputView.xaml
    /// </summary>
    public partial class OutputView : UserControl
    {
        /// <summary>
        /// Code-behind only; the view binds to whatever DataContext the owning presenter assigns.
        /// </summary>
        public OutputView()
        {
            InitializeComponent();
        }

    }


}
