using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.UI.Output;
using Zalmelin.Security.SecurityHealthCheck.UI.Setup;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Zalmelin.Security.SecurityHealthCheck.UI
{
    /// <summary>
    /// Interaction logic for SetupWindow.xaml
    /// </summary>
    public partial class SetupWindow : Window, INotifyPropertyChanged
    {
        private System.Windows.FrameworkElement currentView;

        public event PropertyChangedEventHandler PropertyChanged;

        public System.Windows.FrameworkElement CurrentView
        {
            get { return currentView; }
            // Raises PropertyChanged only when a different view is assigned, so setting the same
            // view again notifies nothing.
            set
            {
                if (currentView != value)
                {
                    currentView = value;
                    OnPropertyChanged(nameof(CurrentView));
                }
            }
        }
        
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        private SetupPresenter SetupPresenter { get; } = new SetupPresenter();

        private OutputWindow OutputWindow { get; set; }

        public SetupWindow()
        {
            InitializeComponent();
            CurrentView = SetupPresenter.View;
            SetupPresenter.LoadedFromFileEvent += LoadFromFile;
            SetupPresenter.RunEvent += RunTestsAsync;
            
            Loaded += SetupWindow_Loaded;

            KeyDown += SetupWindow_KeyDown;

            DataContext = this;
        }

        private void SetupWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // ContextIdle priority defers the focus call until layout and rendering have finished,
            // so the text box can accept keyboard focus.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
            {
                if (SetupPresenter.View.RecoveryCodeTextBox != null)
                {
                    System.Windows.Input.Keyboard.Focus(SetupPresenter.View.RecoveryCodeTextBox);
                }
            }));
        }


        private void SetupWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl + L
            if (e.Key == System.Windows.Input.Key.L &&
                System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                e.Handled = true;
                SetupPresenter.LoadFile();
                return;
            }

            // Ctrl + R
            if (e.Key == System.Windows.Input.Key.R &&
                System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                SetupPresenter.Run();
                return;
            }

            // Ctrl + I
            if (e.Key == System.Windows.Input.Key.I &&
                System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                SetupPresenter.ImportRecoveryCode();
                return;
            }
        }


        private void LoadFromFile(object sender, BasicEventArgs<ResultsOutput> resultsArg)
        {
            // Passes false because imported results do not come from a workstation run.
            OutputWindow = CreateOutputWindow(false);

            OutputWindow.Show();
            this.Hide();

            OutputWindow.DisplayImportedResults(resultsArg.Data);
        }

        private async Task RunTestsAsync(object sender, BasicEventArgs<SetupDetails> setupArg)
        {            
            // The flag is true when at least one workstation installation path was given; an empty
            // list gives false.
            OutputWindow = CreateOutputWindow(setupArg.Data.WorkstationInstallationPaths.Any());
            OutputWindow.Show();
            this.Hide();

            // The output window runs the tests, while this window stays hidden but alive until the
            // output window closes.
            await OutputWindow.RunTestsAsync(setupArg.Data);
        }

        private OutputWindow CreateOutputWindow(bool isWorkstationOnlyRun)
        {
            var outputWindow = new OutputWindow(isWorkstationOnlyRun);
            // Without this subscription the hidden setup window would remain open after its output
            // window closed.
            outputWindow.Closed += OutputWindow_Closed;
            return outputWindow;
        }

        private void OutputWindow_Closed(object sender, EventArgs e)
        {
            Close();
        }
    }
}
