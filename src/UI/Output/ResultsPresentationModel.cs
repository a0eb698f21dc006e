/*
 * Holds what the results view binds to: the current ResultsOutput, a list of wrapped results whose
 * selection drives the retest count, and flags for export and importing. Most values are computed
 * on read and raise no notice of their own, so the presenter calls the Notify methods after it
 * changes the data behind them.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Runtime.CompilerServices;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    class ResultsPresentationModel : PresentationModel, INotifyPropertyChanged
    {
        private readonly ObservableCollection<DisplayFriendlyTestResult> displayFriendlyTestResults
            = new ObservableCollection<DisplayFriendlyTestResult>();
        public ResultsOutput ResultsOutput { get; set; } = new ResultsOutput();
        /// <summary>
        /// Raises no change notice; NotifyExportAllowed must follow a change so the export state
        /// and the rerun banner update.
        /// </summary>
        public bool ExportEnabled { get; set; } = true;

        private bool allSelected;
        private bool allSelectedChanging;
        private bool isImportingResults;

        public bool IsImportingResults //Used to check if user came from start up screen (Tests have finished running & have not pressed home yet
        {
            get { return isImportingResults; }
            set
            {
                // Raises a notice on every set, even when the value is unchanged.
                isImportingResults = value;
                OnPropertyChanged(nameof(IsImportingResults));
            }
        }

        /// <summary>
        /// The banner is visible exactly when export is disabled.
        /// </summary>
        public Visibility RerunBannerVisibility => ExportEnabled ? Visibility.Collapsed : Visibility.Visible;

        /// <summary>
        /// Counted afresh on each read; NotifySelectionCountChanged makes bindings read it again.
        /// </summary>
        public int SelectedCount => displayFriendlyTestResults.Count(x => x.IsSelected);
        public bool RetestEnabled => SelectedCount > 0;

        public ObservableCollection<DisplayFriendlyTestResult> DisplayFriendlyTestResults => displayFriendlyTestResults;
        public IList<TestInfo> FailedTests => ResultsOutput.FailedTests;
        public IList<TestInfo> NotRunTests => ResultsOutput.NotRunTests;
        /// <summary>
        /// Builds a new list on each read, with display results first and failed tests after them.
        /// </summary>
        public IList<object> AllOutputList { get { var ret = new List<object>(); ret.AddRange(DisplayFriendlyTestResults); ret.AddRange(FailedTests); return ret; } }

        public bool AllSelected
        {
            get { return allSelected; }
            set
            {
                if (value != allSelected)
                {
                    allSelected = value;
                    OnPropertyChanged(nameof(AllSelected));
                }
            }
        }

        /// <summary>
        /// Copies the AllSelected value to every displayed item; the flag makes a call that arrives
        /// while the loop is still setting items return at once.
        /// </summary>
        public void AllSelectedChanged() //Used to stop checkbox state being overridden by selected items
        {
            if (allSelectedChanging)
            {
                return;
            }

            try
            {
                allSelectedChanging = true;
                if (AllSelected)
                {
                    foreach (var item in DisplayFriendlyTestResults)
                    {
                        item.IsSelected = true;
                    }
                    return;
                }
                else if (!AllSelected)
                {
                    foreach (var item in DisplayFriendlyTestResults)
                    {
                        item.IsSelected = false;
                    }
                    return;
                }
            }
            finally
            {
                // Cleared in finally so an exception from an item setter cannot leave later calls
                // ignored.
                allSelectedChanging = false;
            }
        }

        public void NotifySelectionCountChanged()
        {
            OnPropertyChanged(nameof(SelectedCount));
            OnPropertyChanged(nameof(RetestEnabled));
            OnPropertyChanged(nameof(AllSelected));
        }
        public void NotifyExportAllowed()
        {
            OnPropertyChanged(nameof(ExportEnabled));
            OnPropertyChanged(nameof(RerunBannerVisibility));
        }

        public void NotifyResultsOutput()
        {
            OnPropertyChanged(nameof(ResultsOutput));
            OnPropertyChanged(nameof(DisplayFriendlyTestResults));
            OnPropertyChanged(nameof(AllOutputList));
        }

        /// <summary>
        /// These hide the base class members, so notices raised in this class go through this
        /// event, not the one declared on PresentationModel.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        protected new virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
