/*
 * Drives the results view: it takes a ResultsOutput, sorts it and fills the model's display list,
 * then keeps raw results and display wrappers in the same order as reruns are merged back.
 * Checkbox changes update the selected count and the select-all box; the reload button passes the
 * selected test IDs and the remaining results to OnRerunTests subscribers. A collection handler
 * attaches a listener to each display item added, which is how selection changes reach the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;


namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    class ResultsPresenter
    {
        private ResultsView ResultsView { get; } = new ResultsView();
        private ResultsPresentationModel Model { get; } = new ResultsPresentationModel();

        public EventHandler<ReRunArgs> OnRerunTests;

        public ResultsPresenter()
        {
            ResultsView.DataContext = Model;
            ResultsView.ReloadAllBtn.Click += ReloadSelectedTests;
            ResultsView.SelectAllCheckBox.Click += SelectAllClicked;
            // Attached before any result is added, so every display item gets its listener.
            Model.DisplayFriendlyTestResults.CollectionChanged += UpdateResultsView;
        }

        public ResultsOutput ResultsOutput => Model.ResultsOutput;
        public bool HasBeenLoadedFromFile => ResultsOutput.HasBeenLoadedFromFile;

        public void SetResultsOutput(ResultsOutput resultsOutput, bool isImportingResults, bool mergeResults)
        {
            // Merging keeps the current list and swaps in the rerun results; otherwise the whole
            // output is replaced. The importing flag is set after either path.
            if (mergeResults)
            {
                MergeModelResultsOutput(resultsOutput);
            }
            else
            {
                SetModelResultsOutput(resultsOutput);
            }
            Model.IsImportingResults = isImportingResults;
        }

        public UserControl View
        {
            get { return ResultsView;}
        }

        ///<summary>Gets the first TestResult in the list with the specified status</summary>
        ///<returns>The First TestResult</returns>
        public DisplayFriendlyTestResult GetFirstResultForSeverity(Severity severity)
        {
            return Model.DisplayFriendlyTestResults.FirstOrDefault(result => result.Severity.Equals(severity));
        }
        public TestInfo GetFirstIncompleteTest()
        {
            TestInfo firstIncomplete = Model.FailedTests.FirstOrDefault();
            // Failed tests come before not-run tests; null when both lists are empty.
            return firstIncomplete ?? Model.NotRunTests.FirstOrDefault();
        }
        public void ScrollToNotCompleted()
        {
            var scrollToResult = GetFirstIncompleteTest();

            if (scrollToResult != null)
            {
                // Scrolls first, then selects; nothing happens when there is no incomplete test.
                ResultsView.TestResultsListBox.ScrollIntoView(scrollToResult);
                ResultsView.TestResultsListBox.SelectedItem = scrollToResult;
            }
        }

        public void ScrollToSeverity(Severity severity)
        {
            var scrollToResult = GetFirstResultForSeverity(severity);

            if (scrollToResult != null)
            {
                ResultsView.TestResultsListBox.ScrollIntoView(scrollToResult);
                ResultsView.TestResultsListBox.SelectedItem = scrollToResult;
            }
        }

        private void ReloadSelectedTests(object sender, RoutedEventArgs e)
        {
            var selectedResults = Model.DisplayFriendlyTestResults.Where(result => result.IsSelected);

            var testsToRerun = new HashSet<Guid>();
            var oldResults = new HashSet<TestResult>();
            // Starts with every raw result; each selected one is removed below, leaving the
            // results that are not rerun.
            oldResults.UnionWith(Model.ResultsOutput.TestResults);

            foreach (var displayResult in selectedResults)
            {
                var rawResult = Model.ResultsOutput.TestResults.FirstOrDefault(i => i.ID == displayResult.TestResult.ID);
                oldResults.Remove(rawResult);
                testsToRerun.Add(displayResult.TestResult.ID);
            }

            // Export stays enabled only if every displayed result was selected for rerun.
            Model.ExportEnabled = ValidateExportEnabled();
            Model.NotifyExportAllowed();

            foreach (var oldResult in oldResults)
            {
                // The results kept from the earlier run are marked as not run.
                oldResult.WasRun = false;
            }
            // Only the select-all flag is cleared; the items keep their IsSelected values.
            Model.AllSelected = false;

            OnRerunTests?.Invoke(this, new ReRunArgs {ToRerun = testsToRerun, OldResults = oldResults });
        }

        private bool ValidateExportEnabled()
        {
            // E.g. 3 of 5 selected gives false; an empty list gives 0 == 0, so true.
            return Model.SelectedCount == Model.DisplayFriendlyTestResults.Count;
        }

        private void UpdateResultsView(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Maintain update listener on friendly results 
            if (e.NewItems != null)
            {
                // A Replace from indexer assignment carries both new and old items, so the
                // listener moves to the new wrapper.
                foreach (DisplayFriendlyTestResult displayResult in e.NewItems)
                {
                    displayResult.PropertyChanged += OnItemPropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (DisplayFriendlyTestResult displayResult in e.OldItems)
                {
                    displayResult.PropertyChanged -= OnItemPropertyChanged;
                }
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DisplayFriendlyTestResult.IsSelected)) //Tells the UI the Selected Counter has changed as well as updating the AllSelected checkbox
            {
                Model.NotifySelectionCountChanged();
                // After each checkbox change the select-all box tracks whether every item is now
                // selected.
                Model.AllSelected = ValidateExportEnabled();
            }
        }

        private void SelectAllClicked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; a null value converts to false.
            Model.AllSelected = Convert.ToBoolean(ResultsView.SelectAllCheckBox.IsChecked);
            // The flag is set first because AllSelectedChanged copies it to every item.
            Model.AllSelectedChanged();
        }

        public bool IsExportEnabled()
        {
            return Model.ExportEnabled;
        }

        private void SetModelResultsOutput(ResultsOutput res)
        {
            // The same instance again is ignored, leaving the display list and its selections as
            // they are.
            if (Model.ResultsOutput == res)
            {
                return;
            }

            Model.ResultsOutput = res;
            // Raw results are sorted before the display list is rebuilt from them, so both share
            // one order.
            OrderModelTestResults();

            Model.DisplayFriendlyTestResults.Clear();

            foreach (var testResult in Model.ResultsOutput.TestResults)
            {
                Model.DisplayFriendlyTestResults.Add(new DisplayFriendlyTestResult(testResult));
            }
            // Not-run and failed lists are sorted by name, then description, and stored back as
            // new lists.
            Model.ResultsOutput.NotRunTests = Model.ResultsOutput.NotRunTests.OrderBy(testInfo => testInfo.Name).ThenBy(testInfo => testInfo.Description).ToList();
            Model.ResultsOutput.FailedTests = Model.ResultsOutput.FailedTests.OrderBy(testInfo => testInfo.Name).ThenBy(testInfo => testInfo.Description).ToList();
            Model.NotifyResultsOutput();
        }

        private void OrderModelTestResults()
        {
            // Descending Severity, then more flagged items first, then name ascending; e.g. two
            // results of equal severity with 5 and 2 flagged items put the 5 first.
            Model.ResultsOutput.TestResults = Model.ResultsOutput.TestResults.OrderByDescending(result => result.Severity).ThenByDescending(result => result.FlaggedItemCount).ThenBy(result => result.Name).ToList();
        }

        private void OrderModelDisplayFriendlyTestResults()
        {
            var ordered = Model.DisplayFriendlyTestResults.OrderByDescending(res => res.Severity).ThenByDescending(res => res.TestResult.FlaggedItemCount).ThenBy(res => res.Name).ToList();

            for (int i = 0; i < Model.DisplayFriendlyTestResults.Count; i++)
            {
                if (Model.DisplayFriendlyTestResults[i] != ordered[i])
                {
                    // Assigns in place only where the position differs; each assignment raises a
                    // Replace that moves the item listener.
                    Model.DisplayFriendlyTestResults[i] = ordered[i];
                }
            }
        }

        private void MergeModelResultsOutput(ResultsOutput rerunResultsOutput)
        {
            // Only a different instance is merged; the same instance just triggers the notices
            // below.
            if (Model.ResultsOutput != rerunResultsOutput)
            {
                ReplaceRerunTests(rerunResultsOutput);
            }

            Model.NotifyResultsOutput();
            // Always refreshes list bindings and selection counts, even when nothing was replaced.
            Model.NotifySelectionCountChanged();
        }

        private void ReplaceRerunTests(ResultsOutput rerunResultsOutput)
        {
            foreach (var rerunResult in rerunResultsOutput.TestResults)
            {
                // IndexOf matches by the result type's Equals; a rerun result with no match is not
                // added to the raw list.
                var replaceTarget = Model.ResultsOutput.TestResults.IndexOf(rerunResult);
                if (replaceTarget != -1)
                {
                    Model.ResultsOutput.TestResults[replaceTarget] = rerunResult;
                }
                var rerunDisplayResult = new DisplayFriendlyTestResult(rerunResult);
                // The new wrapper is looked up the same way; a match is removed and the wrapper
                // appended, and the sorts below restore the order.
                replaceTarget = Model.DisplayFriendlyTestResults.IndexOf(rerunDisplayResult);
                if (replaceTarget != -1)
                {
                    Model.DisplayFriendlyTestResults.RemoveAt(replaceTarget);
                    Model.DisplayFriendlyTestResults.Add(rerunDisplayResult);
                }
            }
            OrderModelTestResults();
            OrderModelDisplayFriendlyTestResults();
        }
    }

    /// <summary>
    /// Payload for OnRerunTests: the IDs of the tests to run again and the earlier results that are
    /// kept.
    /// </summary>
    class ReRunArgs
    {
        public HashSet<Guid> ToRerun;
        public IEnumerable<TestResult> OldResults;
    }
}
