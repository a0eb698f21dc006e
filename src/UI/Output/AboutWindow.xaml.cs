/*
 * Window that closes itself when its close button is clicked; Dispose unhooks the click handler
 * that the constructor attached.
 */
using System;
using System.Windows;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    /// <summary>
    ///     Interaction logic for AboutWindow.xaml
    /// </summary>
    public sealed partial class AboutWindow : IDisposable
    {
        public AboutWindow()
        {
            InitializeComponent();
            CloseButton.Click += CloseButtonClicked;
        }

        public void Dispose()
        {
            CloseButton.Click -= CloseButtonClicked;
        }

        private void CloseButtonClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
