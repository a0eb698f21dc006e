/*
 * Drives the setup screen. The constructor builds the model and view and restores any saved
 * recovery code. It then either starts workstation detection or adjusts the recovery-code
 * controls, depending on App.HasCommandCentreServer and the installed release number. Button
 * handlers are attached only after the view has loaded, because two of the controls are found in
 * its visual tree at that point. Run builds SetupDetails, picks the validation checks, shows them
 * in a modal ValidationWindow and raises RunEvent on success. Loading a results file raises
 * LoadedFromFileEvent instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalmelin.Security.SecurityHealthCheck.Properties;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Zalmelin.Security.SecurityHealthCheck.Validation;
using Microsoft.Win32;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Setup
{
    internal class SetupPresenter
    {
        /// <summary>
        /// Registry install type that marks a workstation install; the executables under the
        /// registry install path are only checked when the stored type equals this value.
        /// </summary>
        internal const int WorkstationInstationType = 1;
        /// <summary>
        /// Root folder that is searched recursively on a background task for the four client
        /// executable names.
        /// </summary>
        private static readonly string LocalAppDataApps = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Apps\2.0\");
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public SetupPresenter()
        {
            var detectedVersion = CommandCentreVersion.InstalledVersion();
            // A null version makes the lifted comparison false, so no detected version counts as
            // not new; for example, Release 770 or 800 gives true and 769 gives false.
            var newSlimDetected = detectedVersion?.Release >= 770;
            Model = new SetupPresentationModel(newSlimDetected)
                        {
                            VersionText = $@"v{Assembly.GetEntryAssembly().GetName().Version.VersionString()} {SecurityHealthCheck.Properties.Resources.Title}"
                        };

            View = new SetupView
                   {
                       DataContext = Model
                   };

            View.Loaded += View_Loaded;

            // Runs before the branches below, so a stored code is masked in the model whichever
            // controls end up shown.
            UseRestoredRecoveryCode();

            // Without a server, the version checks are skipped and only workstation installs are
            // looked for.
            if (!App.HasCommandCentreServer)
            {
                DetectWorkstationInstallations();
                return;
            }

            // A null version also compares false here and falls through. Release 650 hides the
            // recovery code and shows the minimal-version explanation. Release 750 passes this
            // check but is hidden by the next one. Release 800 leaves the recovery code visible.
            if (detectedVersion?.Release < 700)
            {
                Model.RecoveryCodeVisibility = Visibility.Collapsed;
                Model.MinimalVersionExplanationVisibility = Visibility.Visible;
                return;
            }

            if (!newSlimDetected)
            {
                Model.RecoveryCodeVisibility = Visibility.Collapsed;
            }
        }

        public SetupPresentationModel Model { get; }
        public SetupView View { get; }

        /// <summary>
        /// The two optional controls are set by the view's own lookup and stay null when not found,
        /// so their handlers are attached only if present.
        /// </summary>
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            View.RunButton.Click += RunButton_Click;
            View.LoadFileButton.Click += LoadFileButton_Click;

            if (View.ImportRecoveryCodeButton != null)
                View.ImportRecoveryCodeButton.Click += ImportRecoveryCodeButton_Click;

            if (View.RecoveryCodeTextBox != null)
                View.RecoveryCodeTextBox.PreviewKeyDown += RecoveryCodeTextBox_PreviewKeyDown;
        }

        /// <summary>
        /// Switches the model to workstation-only mode and adds executables found under the
        /// registry install path. It then scans the per-user application folder off the UI thread.
        /// Registry hits are added at once; scan hits arrive later, and
        /// WorkstationInstallationsPopulated marks the end of the scan.
        /// </summary>
        private void DetectWorkstationInstallations()
        {
            Model.RecoveryCodeVisibility = Visibility.Collapsed;
            Model.WorkstationOnly = true;

            var installPath = RegistryHelper.GetCommandCentreRegistryValue(RegistryHelper.InstallPath) as string;
            if (installPath != null)
            {
                var installType = RegistryHelper.GetCommandCentreRegistryValue(RegistryHelper.InstallType);
                // Both executables are checked independently, so zero, one or two entries can be
                // added here.
                if (installType != null && (int)installType == WorkstationInstationType)
                {
                    var configClientPath = Path.Combine(installPath, "ConfigClient", "CCFT.exe");
                    if (File.Exists(configClientPath))
                    {
                        Model.WorkstationInstallationPaths.Add(new DetectedWorkstationInstallation(configClientPath));
                    }

                    var clientPath = Path.Combine(installPath, "Client", "CommandCentreClient.exe");
                    if (File.Exists(clientPath))
                    {
                        Model.WorkstationInstallationPaths.Add(new DetectedWorkstationInstallation(clientPath));
                    }
                }
            }

            // Searching for application installations can be slow.
            // Run the search in a separate task.
            Task.Run(() =>
                     {
                         if (Directory.Exists(LocalAppDataApps))
                         {
                             // Parallel workers all add to the same model collection, so each Add
                             // goes through this lock one at a time.
                             var installedWorkstationsLock = new object();

                             // Enumerates the entire directory tree.
                             Parallel.ForEach(
                                              Directory.EnumerateFiles(
                                                                       LocalAppDataApps,
                                                                       "*",
                                                                       SearchOption.AllDirectories),
                                              path =>
                                              {
                                                  var fileName = Path.GetFileName(path);

                                                  // This is an exact, case-sensitive match on the file
                                                  // name alone. Copies of the same executable in
                                                  // several subfolders each give their own entry.
                                                  if (fileName == "CCFT.exe" ||
                                                      fileName == "CommandCentreClient.exe" ||
                                                      fileName == "VMCABClient.exe" ||
                                                      fileName == "VMKiosk.exe")
                                                  {
                                                      lock (installedWorkstationsLock)
                                                      {
                                                          Model.WorkstationInstallationPaths.Add(new DetectedWorkstationInstallation(path));
                                                      }
                                                  }
                                              });
                         }

                         // Set once the scan completes, or straight away when the folder does not
                         // exist.
                         Model.WorkstationInstallationsPopulated = true;
                     });
        }

        /// <summary>
        /// Gives the recovery-code box keyboard focus with the caret after the last character and
        /// nothing selected.
        /// </summary>
        private void FocusRecoveryCodeTextBox()
        {
            var recoveryCodeTextBox = View.RecoveryCodeTextBox;
            Keyboard.Focus(recoveryCodeTextBox);
            recoveryCodeTextBox.SelectionStart = recoveryCodeTextBox.Text.Length;
            recoveryCodeTextBox.SelectionLength = 0;
        }

        private void RecoveryCodeTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab is consumed instead of moving focus, and a Run is queued on the dispatcher; Run
            // does nothing unless the run button is visible and enabled.
            if (e.Key == Key.Tab)
            {
                var focusedTextBox = Keyboard.FocusedElement as TextBox;
                if (focusedTextBox != null)
                {
                    // Keep text selection at the end.
                    focusedTextBox.SelectionStart = focusedTextBox.Text.Length;
                    focusedTextBox.SelectionLength = 0;
                }

                var uiElement = Keyboard.FocusedElement as UIElement;
                if (uiElement != null)
                {
                    e.Handled = true;
                    View.Dispatcher.BeginInvoke(new Action(() => Run()));
                }
            }
            else
            {
                // Any other key means the user is editing the box, so Run will then use the typed
                // Model.RecoveryCode instead of the restored encrypted code.
                Model.UsingRestoredRecoveryCode = false;
            }
        }

        /// <summary>
        /// These entry points replay the button handlers with a null sender and null args, which
        /// those handlers never read.
        /// </summary>
        internal void LoadFile()
        {
            LoadFileButton_Click(null, null);
        }

        /// <summary>
        /// Guarded so that a hidden or disabled run button cannot be triggered this way.
        /// </summary>
        internal void Run()
        {
            if (View.RunButton.IsVisible && View.RunButton.IsEnabled)
            {
                RunButton_Click(null, null);
            }
        }

        /// <summary>
        /// Only fires while the import button is visible.
        /// </summary>
        internal void ImportRecoveryCode()
        {
            if (View.ImportRecoveryCodeButton.IsVisible)
            {
                ImportRecoveryCodeButton_Click(null, null);
            }
        }

        /// <summary>
        /// Handlers receive the SetupDetails that passed validation.
        /// </summary>
        public delegate Task RunEventHandler(object sender, BasicEventArgs<SetupDetails> setupArg);

        public delegate void LoadedFromFileEventHandler(object sender, BasicEventArgs<ResultsOutput> resultsArg);

        public event RunEventHandler RunEvent;

        public event LoadedFromFileEventHandler LoadedFromFileEvent;

        public void UseRestoredRecoveryCode()
        {
            // A fresh EncryptedRecoveryCode decides the state. A null Value clears the flag and
            // the text. Otherwise the flag is set and the box shows a fixed mask of five
            // five-character groups instead of the code.
            Model.EncryptedRecoveryCode = new EncryptedRecoveryCode();
            if (Model.EncryptedRecoveryCode.Value == null)
            {
                Model.UsingRestoredRecoveryCode = false;
                Model.RecoveryCode = null;
            }
            else
            {
                Model.UsingRestoredRecoveryCode = true;
                Model.RecoveryCode = @"*****-*****-*****-*****-*****";
            }
        }

        /// <summary>
        /// Reads a recovery code from a file the user picks, checks its shape and validates it off
        /// the UI thread. It then either marks the code invalid or switches to the restored-code
        /// state. Focus returns to the text box afterwards, even after a read error.
        /// </summary>
        private async void ImportRecoveryCodeButton_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog
                             {
                                 CheckFileExists = true,
                                 CheckPathExists = true,
                                 Multiselect = false
                             };

            // ShowDialog returns bool?; both false and null skip everything, including the
            // refocus.
            if (fileDialog.ShowDialog() == true)
            {
                try
                {
                    var encryptedRecoveryCodeText = File.ReadAllText(fileDialog.FileName);
                    // Cleared first so that a failed import never leaves the earlier code in the
                    // box.
                    Model.RecoveryCode = null;
                    // Expects five groups of five word characters joined by hyphens, for example
                    // ABCDE-12345-FGHIJ-67890-KLMNO. The whole file content must match, although
                    // .NET's $ also accepts one trailing \n.
                    if (Regex.Match(encryptedRecoveryCodeText, @"^(\w{5}-){4}\w{5}$").Success)
                    {
                        var details = new SetupDetails
                                      {
                                          RecoveryCode = encryptedRecoveryCodeText,
                                          Version = CommandCentreVersion.InstalledVersion()
                                      };
                        var recoveryCodeValidation = new ValidRecoveryCodeCheck(details);

                        // Any result other than the empty string counts as a failure and
                        // invalidates the code with the model's default message.
                        var validationError = await Task.Run(recoveryCodeValidation.IsValid);
                        if (validationError != string.Empty)
                        {
                            Model.InvalidateRecoveryCode();
                        }
                        else
                        {
                            // Rebuilds Model.EncryptedRecoveryCode and its flags through
                            // UseRestoredRecoveryCode, then sets the mask again.
                            UseRestoredRecoveryCode();
                            Model.RecoveryCode = @"*****-*****-*****-*****-*****";
                        }
                    }
                    else
                    {
                        Model.InvalidateRecoveryCode(Resources.RecoveryCodeFormattingError);
                    }
                }
                catch (Exception)
                {
                    // Any exception while reading or validating just leaves the box empty, with no
                    // message shown.
                    Model.RecoveryCode = null;
                }

                // Queued on the dispatcher so the focus change runs after this handler's model
                // updates.
                await View.Dispatcher.BeginInvoke(
                                                  new Action(
                                                             () =>
                                                             {
                                                                 FocusRecoveryCodeTextBox();
                                                             }));
            }
        }

        /// <summary>
        /// A true dialog result loads the file and passes the results to LoadedFromFileEvent. An
        /// exception from the load or from a subscriber is logged and reported as a parse error.
        /// False does nothing, and null is only logged.
        /// </summary>
        private void LoadFileButton_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = new JsonFileDialog();
            var dialogResult = fileDialog.ShowDialog();
            if (dialogResult == true)
            {
                try
                {
                    var results = ResultsOutput.LoadFromFile(fileDialog.FileName);
                    LoadedFromFileEvent?.Invoke(this, new BasicEventArgs<ResultsOutput>(results));
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Failed to Load existing JSON results");
                    MessageBox.Show(
                                    Resources.JsonParseErrorMessage,
                                    Resources.JsonParseErrorTitle,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                }
            }
            else if (dialogResult == null)
            {
                logger.Debug("Failed to Show JSON Dialog");
            }
        }

        /// <summary>
        /// Flags validation as running for the whole method, including the modal validation window,
        /// and clears the flag on each exit path.
        /// </summary>
        private void RunButton_Click(object sender, RoutedEventArgs e)
        {
            Model.IsValidationRunning = true;
            SetupDetails details = null;
            try
            {
                // Building the details reads the installed version and the workstation paths, and
                // any exception here ends the run with an error window. The restored encrypted
                // code is used while UsingRestoredRecoveryCode is set; any non-Tab keystroke in
                // the box clears that flag.
                details = new SetupDetails
                          {
                              RecoveryCode = Model.UsingRestoredRecoveryCode ? Model.EncryptedRecoveryCode : Model.RecoveryCode,
                              Version = CommandCentreVersion.InstalledVersion(),
                              WorkstationInstallationPaths = DetemineWorkstationInstallationPaths()
                          };
            }
            catch (Exception)
            {
                ShowMessageDlgAndCloseApp(Resources.RunErrorTitle, Resources.UnableRunMessage);
                Model.IsValidationRunning = false;
                return;
            }

            var validationChecks = new List<IValidationCheck>();
            // Workstation paths choose the check set. Any path, whether detected or entered, means
            // only the third-party files check runs. No paths means the device tree and recovery
            // code checks run.
            if (details.WorkstationInstallationPaths.Any())
            {
                validationChecks.Add(new WorkstationThirdPartyFilesJsonCheck());
            }
            else
            {
                validationChecks.Add(new GenerateDeviceTree(details));
                validationChecks.Add(new ValidRecoveryCodeCheck(details));
            }

            if (validationChecks.Count > 0)
            {
                // False while the checks run. It is set back to true if the window closes without
                // a result or if a failure shows an error window.
                Model.CanAssumeValidInputs = false;
                var validationWindow = new ValidationWindow(validationChecks);
                validationWindow.ShowDialog();
                // ShowDialog blocks until the window closes, so Result is settled here; it stays
                // WindowClosed when validation never finished.
                switch (validationWindow.Result)
                {
                    case ValidationWindow.ValidationResult.WindowClosed:
                        Model.CanAssumeValidInputs = true;
                        break;
                    case ValidationWindow.ValidationResult.ValidationFailed:
                        ProcessValidationCheckFailures(validationWindow.FailedValidationChecks);
                        break;
                    case ValidationWindow.ValidationResult.ValidationSucceeded:
                        Model.ClearErrors();
                        // Raised only after every check passed and the earlier errors were
                        // cleared.
                        RunEvent?.Invoke(this, new BasicEventArgs<SetupDetails>(details));
                        break;
                }
            }
            else
            {
                Model.ClearErrors();
                RunEvent?.Invoke(this, new BasicEventArgs<SetupDetails>(details));
            }

            Model.IsValidationRunning = false;
        }

        /// <summary>
        /// Returns the detected paths followed by at most one entered path: the first of the four
        /// model path fields, in this order, that is non-empty and exists on disk. For example, if
        /// ConfigurationClientPath is missing on disk and CommandCentreClientPath exists, only the
        /// latter is appended. Select and Concat are deferred, so
        /// Model.WorkstationInstallationPaths is read each time the result is enumerated.
        /// </summary>
        private IEnumerable<string> DetemineWorkstationInstallationPaths()
        {
            var additionalInstallations = new List<string>();

            if (!string.IsNullOrEmpty(Model.ConfigurationClientPath) && File.Exists(Model.ConfigurationClientPath))
            {
                additionalInstallations.Add(Model.ConfigurationClientPath);
            }
            else if (!string.IsNullOrEmpty(Model.CommandCentreClientPath) && File.Exists(Model.CommandCentreClientPath))
            {
                additionalInstallations.Add(Model.CommandCentreClientPath);
            }
            else if (!string.IsNullOrEmpty(Model.VisitorManagementClientPath) && File.Exists(Model.VisitorManagementClientPath))
            {
                additionalInstallations.Add(Model.VisitorManagementClientPath);
            }
            else if (!string.IsNullOrEmpty(Model.VisitorManagementKioskPath) && File.Exists(Model.VisitorManagementKioskPath))
            {
                additionalInstallations.Add(Model.VisitorManagementKioskPath);
            }

            return Model.WorkstationInstallationPaths.Select(wip => wip.Path).Concat(additionalInstallations);
        }

        /// <summary>
        /// Handles each failure by its check type. The recovery code check marks the code invalid.
        /// The device tree check shows a generic run error. The workstation files check shows that
        /// check's own message. Other check types are ignored.
        /// </summary>
        private void ProcessValidationCheckFailures(IDictionary<IValidationCheck, string> failedChecks)
        {
            foreach (var failedCheck in failedChecks)
            {
                if (failedCheck.Key is ValidRecoveryCodeCheck)
                {
                    Model.InvalidateRecoveryCode();
                }
                else if (failedCheck.Key is GenerateDeviceTree)
                {
                    ShowMessageDlgAndCloseApp(Resources.RunErrorTitle, Resources.UnableRunMessage);
                    Model.CanAssumeValidInputs = true;
                }
                else if (failedCheck.Key is WorkstationThirdPartyFilesJsonCheck)
                {
                    ShowMessageDlgAndCloseApp(Resources.RunErrorTitle, failedCheck.Value);
                    Model.CanAssumeValidInputs = true;
                }
            }
        }

        /// <summary>
        /// Shows a modal MessageWindowWithCloseButton and returns once it is closed.
        /// </summary>
        private void ShowMessageDlgAndCloseApp(string title, string message)
        {
            var window = new MessageWindowWithCloseButton(title, message);
            window.ShowDialog();
        }
    }
}
