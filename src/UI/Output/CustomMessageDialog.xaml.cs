using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    /// <summary>
    ///     Interaction logic for CustomMessageDialog.xaml
    /// </summary>
    public partial class CustomMessageDialog : Window
    {
        public CustomMessageDialog()
        {
            InitializeComponent();
            OKButton.Click += OKButton_Click;

            DataContext = this;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public string MessageText { get; set; }
        public MessageBoxImage MessageIcon { get; set; }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link in the default handler for the link type.
            Process.Start(
                          new ProcessStartInfo(e.Uri.ToString())
                          {
                              UseShellExecute = true // this seems to be needed in order to get it to open in an external web browser
                          });
            e.Handled = true;
        }

        public string HyperLinkText { get; set; }
        public string HyperLinkUrl { get; set; }
    }
}
