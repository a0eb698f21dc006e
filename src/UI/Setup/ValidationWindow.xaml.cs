/*
 * Modal progress window that runs the given validation checks one after another on the thread pool
 * the first time it is activated, then stores the outcome in Result and closes itself. Each
 * check's IsValid returns a message, where null or empty means pass. Failures are stored against
 * their check in FailedValidationChecks for the caller to read. The progress properties raise
 * change notifications so that the bound ProgressMessage updates as each check starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Zalmelin.Security.SecurityHealthCheck.Properties;
using Zalmelin.Security.SecurityHealthCheck.Validation;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Setup
{
    /// <summary>
    ///     Interaction logic for ValidationWindow.xaml
    /// </summary>
    public partial class ValidationWindow : INotifyPropertyChanged
    {
        /// <summary>
        /// Closing the window before validation finishes leaves Result at its default,
        /// WindowClosed, which is the first member.
        /// </summary>
        public enum ValidationResult
        {
            WindowClosed,
            ValidationFailed,
            ValidationSucceeded
        }

        private IDictionary<IValidationCheck, string> failedValidationChecks = new Dictionary<IValidationCheck, string>();
        private int currentProcessingIndex;
        private bool isFirstTimeActivated = true;

        public ValidationWindow(ICollection<IValidationCheck> validationChecks)
        {
            Contract.Requires(validationChecks != null);

            InitializeComponent();
            ValidationChecks = validationChecks;
            DataContext = this;
        }

        public ValidationResult Result { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private ICollection<IValidationCheck> ValidationChecks { get; }

        public int CurrentProcessingIndex {
            get => this.currentProcessingIndex;
            private set {
                currentProcessingIndex = value;
                OnPropertyChanged(nameof(CurrentProcessingIndex));
                OnPropertyChanged(nameof(ProgressMessage));
            }
        }

        public IDictionary<IValidationCheck, string> FailedValidationChecks {
            get => this.failedValidationChecks;
            private set {
                this.failedValidationChecks = value;
                OnPropertyChanged(nameof(FailedValidationChecks));
                OnPropertyChanged(nameof(ProgressMessage));
            }
        }

        /// <summary>
        /// Fills the resource text with the current index and the total; with two checks it shows 1
        /// and then 2, each against 2.
        /// </summary>
        public string ProgressMessage => string.Format(Properties.Resources.ValidationProgressMessage, CurrentProcessingIndex, ValidationChecks.Count);

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private async Task<bool> Validate()
        {
            FailedValidationChecks = new Dictionary<IValidationCheck, string>();
            foreach (var validationCheck in ValidationChecks)
            {
                // Incremented before the check runs, so the index names the check in progress,
                // starting at 1.
                CurrentProcessingIndex++;
                var validationResult = await Task.Run(validationCheck.IsValid);
                if (!string.IsNullOrEmpty(validationResult))
                {
                    FailedValidationChecks[validationCheck] = validationResult;
                }
            }

            return !FailedValidationChecks.Any();
        }

        private async void Window_Activated(object sender, EventArgs e)
        {
            // Activated fires each time the window gains focus, so this flag limits validation to
            // a single run.
            if (this.isFirstTimeActivated)
            {
                this.isFirstTimeActivated = false;
                var couldValidate = await Validate();

                Result = couldValidate ? ValidationResult.ValidationSucceeded : ValidationResult.ValidationFailed;
                Close();
            }
        }
    }
}
