using System.Windows;
using System.Windows.Controls;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.UI.TestResultDisplay;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    /// <summary>
    /// Interaction logic <see cref="ResultsView.xaml"/>
    /// </summary>
    public partial class ResultsView : UserControl
    {
        public ResultsView()
        {
            // Code-behind only; ResultsPresenter sets the DataContext and attaches the button and
            // checkbox handlers.
            InitializeComponent();
        }
    }
}
