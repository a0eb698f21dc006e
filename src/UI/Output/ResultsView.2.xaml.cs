using System.Windows;
using System.Windows.Controls;
using Zalmelin.Security.SecurityHealthCheck.UI.XrefEvents;
using Zalmelin.Security.SecurityHealthCheck.UI.Output.Models;
using Zalmelin.Security.SecurityHealthCheck.UI.Util;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Zalmelin.Security.SecurityHealthCheck.Results;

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
            // Loads the XAML-declared controls (SelectAllCheckBox, TestResultsListBox,
            // ReloadAllBtn); none of them can be referenced before this call.
            InitializeComponent();
        }
    }
}
