/*
 * Wraps a ProgressView bound to its own ProgressPresentationModel and passes the test count, the
 * current test and progress text from the caller into that model; the cancel button closes the
 * application's main window.
 */
using System.Windows;
using System.Windows.Controls;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    class ProgressPresenter
    {
        public void SetMaxTestCount(int numberOfTests)
        {
            Model.NumberOfTests = numberOfTests;
        }

        private ProgressPresentationModel Model { get; } = new ProgressPresentationModel();
        private ProgressView ProgressView { get; } = new ProgressView();

        public ProgressPresenter()
        {
            ProgressView.DataContext = Model;
            ProgressView.CancelTestsRunBtn.Click += CancelTestsRun;
        }


        public void SetCurrentTest(TestInfo currentTestInfo)
        {
            Model.CurrentTestInfo = currentTestInfo;
        }

        public void UpdateProgress(string progress)
        {
            Model.UpdateProgress(progress);
        }

        public UserControl View
        {
            get { return ProgressView;}
        }

        private void CancelTestsRun(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes whichever window is the application's main window at click time; OutputWindow
            // makes itself that window in its constructor.
            Application.Current.MainWindow.Close();
        }
    }
}
