using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    /// <summary>
    /// Interaction logic <see cref="OutputWindow.xaml"/>
    /// </summary>
    public partial class OutputWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private FrameworkElement currentView;
        private OutputPresenter OutputPresenter { get; }
        public FrameworkElement CurrentView
        {
            get { return currentView; }
            set
            {
                if (currentView != value)
                {
                    currentView = value;
                    OnPropertyChanged(nameof(CurrentView));
                }
            }
        }

        public SetupDetails SetupDetails { get; set; }

        /// <summary>
        /// The flag is passed straight to the presenter, which decides how the run behaves.
        /// </summary>
        public OutputWindow(bool isWorkstationOnlyRun)
        {
            InitializeComponent();
            OutputPresenter = new OutputPresenter(this, isWorkstationOnlyRun);

            // The presenter builds the view, so it must exist before CurrentView is set and before
            // DataContext is bound.
            CurrentView = OutputPresenter.OutputView;
            DataContext = this;

            // Cancel in the progress view closes Application.Current.MainWindow, so this window
            // must be registered as the main window for cancel to close it.
            Application.Current.MainWindow = this;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Imported results replace the current results rather than merging, and the import flag is
        /// set.
        /// </summary>
        public void DisplayImportedResults(ResultsOutput resultsOutput)
        {
            OutputPresenter.DisplayResults(resultsOutput, true, false);
        }

        /// <summary>
        /// Will perform the Test Run/View Results and Navigation button in correct order
        /// Cannot incorporate the presenter in a using block because the ProgressView will close before running the tests 
        /// in cases where the thread is not blocked
        /// </summary>
        public async Task RunTestsAsync(SetupDetails setupDetails)
        {
            await OutputPresenter.RunTestsAsync(setupDetails);
        }
    }
}
