using System.Windows.Controls;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    /// <summary>
    /// The test results view
    /// </summary>
    public partial class ResultsView : UserControl
    {
        /// <summary>
        /// Constructor for the results view
        /// </summary>
        public ResultsView()
        {
            // Code-behind only; ResultsPresenter sets the DataContext and attaches the button and
            // checkbox handlers.
            // Loads the XAML-declared controls (SelectAllCheckBox, TestResultsListBox,
            // ReloadAllBtn); none of them can be referenced before this call.
            InitializeComponent();
        }
    }
}
