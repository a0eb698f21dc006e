/*
 * Backs the setup window. It holds the run mode, recovery code, client executable paths and
 * detected workstation installations, and CanRun decides from them whether a run may start.
 * Recovery code checks follow the INotifyDataErrorInfo pattern: message lists are kept per
 * property name in validationErrors, and each check raises ErrorsChanged plus HasErrors,
 * ValidationErrors and CanRun notifications. Each setter that feeds CanRun also raises CanRun, so
 * bound controls re-evaluate it. validationErrors only exists after ClearErrors, so the
 * constructor runs it before anything can validate; OpenFileDialogCommand fills the path
 * properties and TestClientInstallCommand switches RunMode to Workstation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using Zalmelin.Security.SecurityHealthCheck.Properties;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Microsoft.Win32;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Setup;

internal class SetupPresentationModel : PresentationModel, INotifyDataErrorInfo
{
    private SecurityHealthCheckRunMode m_runMode;

    private string recoveryCode;

    private Visibility m_recoveryCodeVisibility;
    private Visibility m_minimalVersionExplanationVisibility = Visibility.Hidden;
    private bool canAssumeValidInputs;
    private string versionText = string.Empty;
    private bool isValidationWindowRunning;
    private bool m_workstationOnly;
    private string m_configurationClientPath;
    private string m_commandCentreClientPath;
    private string m_visitorManagementClientPath;
    private string m_visitorManagementKioskPath;
    private bool m_workstationInstallationPopulated;
    /// <summary>
    /// WPF takes this lock whenever it reads WorkstationInstallationPaths; any code that changes
    /// the collection from another thread has to hold the same lock.
    /// </summary>
    private readonly object m_lockObject = new();
    private RelayCommand m_openFileDialogCommand;
    private RelayCommand m_testClientInstallCommand;

    /// <summary>
    /// NeedsRecoveryCode is set before ClearErrors because ClearErrors validates at once, and
    /// validation reads that flag.
    /// </summary>
    public SetupPresentationModel(bool needsRecoveryCode)
    {
        NeedsRecoveryCode = needsRecoveryCode;
        ClearErrors();

        // Lets bound controls read the collection even when it is changed off the UI thread,
        // coordinated through m_lockObject.
        BindingOperations.EnableCollectionSynchronization(WorkstationInstallationPaths, m_lockObject);
    }

    public ObservableCollection<DetectedWorkstationInstallation> WorkstationInstallationPaths { get; } = [];

    private bool NeedsRecoveryCode { get; }

    /// <summary>
    /// Exposes the live dictionary rather than a copy; TextBoxValidationErrorsConverter turns it
    /// into the first message to display.
    /// </summary>
    public Dictionary<string, ICollection<string>> ValidationErrors => validationErrors;

    public SecurityHealthCheckRunMode RunMode
    {
        get => m_runMode;
        set
        {
            m_runMode = value;
            OnPropertyChanged("RunMode");
        }
    }

    public bool UsingRestoredRecoveryCode { get; set; }

    private Dictionary<string, ICollection<string>> validationErrors;
    /// <summary>
    /// Its Value is consulted only when UsingRestoredRecoveryCode is true, where a null Value
    /// becomes the not-imported error.
    /// </summary>
    public EncryptedRecoveryCode EncryptedRecoveryCode;

    public string RecoveryCode
    {
        get => recoveryCode;
        set
        {
            // Validation runs only on a real change, so assigning the same text again raises no
            // notifications.
            if (recoveryCode != value)
            {
                recoveryCode = value;
                OnPropertyChanged("RecoveryCode");
                ValidateRecoveryCode();
            }
        }
    }

    public string VersionText
    {
        get => versionText;
        set
        {
            versionText = value;
            OnPropertyChanged("VersionText");
        }
    }

    public string ConfigurationClientPath
    {
        get => m_configurationClientPath;
        set
        {
            if (m_configurationClientPath != value)
            {
                m_configurationClientPath = value;
                OnPropertyChanged("ConfigurationClientPath");
                OnPropertyChanged("CanRun");
            }
        }
    }

    public string CommandCentreClientPath
    {
        get => m_commandCentreClientPath;
        set
        {
            if (m_commandCentreClientPath != value)
            {
                m_commandCentreClientPath = value;
                OnPropertyChanged("CommandCentreClientPath");
                OnPropertyChanged("CanRun");
            }
        }
    }

    public string VisitorManagementClientPath
    {
        get => m_visitorManagementClientPath;
        set
        {
            if (m_visitorManagementClientPath != value)
            {
                m_visitorManagementClientPath = value;
                OnPropertyChanged("VisitorManagementClientPath");
                OnPropertyChanged("CanRun");
            }
        }
    }

    public string VisitorManagementKioskPath
    {
        get => m_visitorManagementKioskPath;
        set
        {
            if (m_visitorManagementKioskPath != value)
            {
                m_visitorManagementKioskPath = value;
                OnPropertyChanged("VisitorManagementKioskPath");
                OnPropertyChanged("CanRun");
            }
        }
    }

    public bool WorkstationInstallationsPopulated
    {
        get => m_workstationInstallationPopulated;
        set
        {
            m_workstationInstallationPopulated = value;
            OnPropertyChanged("WorkstationInstallationsPopulated");
            OnPropertyChanged("CanRun");
        }
    }

    public bool CanAssumeValidInputs
    {
        get => canAssumeValidInputs;
        set
        {
            canAssumeValidInputs = value;
            OnPropertyChanged("CanAssumeValidInputs");
            OnPropertyChanged("CanRun");
        }
    }

    public bool IsValidationRunning

    {
        get => isValidationWindowRunning;
        set
        {
            isValidationWindowRunning = value;
            OnPropertyChanged("IsValidationRunning");
            OnPropertyChanged("CanRun");
        }
    }

    /// <summary>
    /// Checks run in order and the first match decides. When the valid-inputs test fails, for
    /// example because HasErrors is true or WorkstationOnly is on, the answer falls through to the
    /// installation and path checks. So with a recovery code error but CommandCentreClientPath set,
    /// CanRun is still true.
    /// </summary>
    public bool CanRun
    {
        get
        {
            // A visible minimal-version explanation blocks running whatever else is set.
            if (MinimalVersionExplanationVisibility == Visibility.Visible)
                return false;

            if (CanAssumeValidInputs && !HasErrors && !IsValidationRunning && !WorkstationOnly)
            {
                return true;
            }

            // Needs both the populated flag and at least one entry; a populated but empty list
            // does not count.
            if (WorkstationInstallationsPopulated && WorkstationInstallationPaths.Any()) return true;

            // All four paths null or empty means nothing was chosen to check; any single path is
            // enough to run.
            if (string.IsNullOrEmpty(ConfigurationClientPath)
                && string.IsNullOrEmpty(CommandCentreClientPath)
                && string.IsNullOrEmpty(VisitorManagementClientPath)
                && string.IsNullOrEmpty(VisitorManagementKioskPath))
                return false;

            return true;
        }
    }

    public bool HasErrors
    {
        get
        {
            // Sums the message counts across all keys, counting a null list as zero, so a key
            // whose list was cleared does not count: {"RecoveryCode": []} gives 0 and HasErrors is
            // false.
            return validationErrors != null && validationErrors.Aggregate(0, (sum, pair) => sum + (pair.Value?.Count ?? 0)) > 0;
        }
    }

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    private void RaiseErrorsChanged(string propertyName)
    {
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
    }

    public IEnumerable GetErrors(string propertyName)
    {
        // A null or empty property name, or a key never validated, yields an empty list; a known
        // key returns the stored collection itself.
        if (string.IsNullOrEmpty(propertyName) || !validationErrors.ContainsKey(propertyName)) return new List<string>();
        return validationErrors[propertyName];
    }

    /// <summary>
    /// Reuses any existing list for the key, clears it, then adds at most one message. A non-empty
    /// code that fails the pattern gets the formatting error, and an empty code gets the
    /// not-specified error. When no recovery code is needed, the stored errors are left alone but
    /// HasErrors, ValidationErrors and CanRun are still re-raised.
    /// </summary>
    private void ValidateRecoveryCode()
    {
        if (NeedsRecoveryCode)
        {
            const string key = "RecoveryCode";
            validationErrors.TryGetValue(key, out var errors);

            if (errors is null)
                errors = new List<string>();

            // Set true on every pass, even one that then records an error; HasErrors is what keeps
            // CanRun's first success check from passing.
            CanAssumeValidInputs = true;
            errors.Clear();
            if (!string.IsNullOrEmpty(RecoveryCode))
            {
                // Five groups of five word characters joined by hyphens, e.g.
                // ABCDE-12345-ABCDE-12345-ABCDE matches, while four groups or a group of six does
                // not.
                var re = new Regex("^(\\w{5}-){4}\\w{5}$");
                var m = re.Match(RecoveryCode);
                if (m == null || !m.Success)
                {
                    errors.Add(Resources.RecoveryCodeFormattingError);
                }
            }
            else
            {
                errors.Add(Resources.RecoveryCodeNotSpecifiedError);
            }

            // For a restored code the typed-text checks are discarded; the only possible error is
            // that no encrypted value was imported.
            if (UsingRestoredRecoveryCode)
            {
                errors.Clear();

                if (EncryptedRecoveryCode.Value == null)
                {
                    errors.Add(Resources.RecoveryCodeNotImported);
                }
            }

            // Stores the list back so a newly created one is kept when the key had none.
            validationErrors[key] = errors;

            RaiseErrorsChanged(key);
        }
        OnPropertyChanged("HasErrors");
        OnPropertyChanged("ValidationErrors");
        OnPropertyChanged("CanRun");
    }

    /// <summary>
    /// Lets callers force a single RecoveryCode error whatever the code's format, replacing any
    /// earlier messages. A null err falls back to InvalidRecoveryCodeMessage. Unlike
    /// ValidateRecoveryCode it does not check NeedsRecoveryCode, so the error is recorded even when
    /// no code is required.
    /// </summary>
    public void InvalidateRecoveryCode(string err = null)
    {
        const string key = "RecoveryCode";
        validationErrors.TryGetValue(key, out var errors);

        if (errors is null)
            errors = new List<string>();

        errors.Clear();

        var errorMessage = err ?? Resources.InvalidRecoveryCodeMessage;

        if (!errors.Contains(errorMessage))
            errors.Add(errorMessage);
        validationErrors[key] = errors;
        OnPropertyChanged("HasErrors");
        OnPropertyChanged("ValidationErrors");
        OnPropertyChanged("CanRun");

        RaiseErrorsChanged(key);
    }

    public Visibility RecoveryCodeVisibility
    {
        get => m_recoveryCodeVisibility;
        set
        {
            m_recoveryCodeVisibility = value;
            OnPropertyChanged("RecoveryCodeVisibility");
        }
    }

    public Visibility MinimalVersionExplanationVisibility
    {
        get => m_minimalVersionExplanationVisibility;
        set
        {
            m_minimalVersionExplanationVisibility = value;
            OnPropertyChanged("MinimalVersionExplanationVisibility");
            OnPropertyChanged("CanRun");
        }
    }

    public bool WorkstationOnly
    {
        get => m_workstationOnly;
        set
        {
            m_workstationOnly = value;
            OnPropertyChanged("WorkstationOnly");
            OnPropertyChanged("CanRun");
        }
    }

    /// <summary>
    /// Replaces the error dictionary with an empty one and validates again. With NeedsRecoveryCode
    /// set and no code entered, the not-specified error therefore reappears at once.
    /// </summary>
    public void ClearErrors()
    {
        CanAssumeValidInputs = true;
        validationErrors = new Dictionary<string, ICollection<string>>();
        Validate();
    }


    private void Validate()
    {
        ValidateRecoveryCode();
    }

    /// <summary>
    /// Created once on first read. Any parameter that is not an OpenFileDialogCommandParam is
    /// ignored. The dialog title also picks the path property that receives the file, and a title
    /// matching none of the four names discards the choice.
    /// </summary>
    public RelayCommand OpenFileDialogCommand =>
        m_openFileDialogCommand ??= new RelayCommand(
            param =>
            {
                if (param is not OpenFileDialogCommandParam paramObj) return;
                var openFileDialog = new OpenFileDialog
                {
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Multiselect = false,
                    Title = paramObj.Title,
                    Filter = paramObj.Filter
                };

                var dialogResult = openFileDialog.ShowDialog();

                // ShowDialog returns a nullable bool, and only true means a file was chosen;
                // cancelling leaves every path unchanged.
                if (dialogResult == true)
                {
                    switch (paramObj.Title)
                    {
                        case "CCFT.exe":
                            ConfigurationClientPath = openFileDialog.FileName;
                            break;
                        case "CommandCentreClient.exe":
                            CommandCentreClientPath = openFileDialog.FileName;
                            break;
                        case "VMCABClient.exe":
                            VisitorManagementClientPath = openFileDialog.FileName;
                            break;
                        case "VMKiosk.exe":
                            VisitorManagementKioskPath = openFileDialog.FileName;
                            break;
                    }
                }
            });

    /// <summary>
    /// Executable only while WorkstationOnly is true; running it switches RunMode to Workstation.
    /// </summary>
    public RelayCommand TestClientInstallCommand => m_testClientInstallCommand ??= new RelayCommand(
        _ =>
        {
            RunMode = SecurityHealthCheckRunMode.Workstation;
        },
        _ => WorkstationOnly);
}
