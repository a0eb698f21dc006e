using System.Windows;

namespace Zalmelin.Security.SecurityHealthCheck.UI
{
    /// <summary>
    /// Shows an error that stops the program: closing the window shuts the application down.
    /// </summary>
    public partial class MessageWindowWithCloseButton
    {
        public MessageWindowWithCloseButton(string title, string message)
        {
            InitializeComponent();
            Title = title;
            MessageTextBlock.Text = message;
            CloseButton.Click += (s, e) => Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Application.Current.Shutdown();
        }
    }
}
