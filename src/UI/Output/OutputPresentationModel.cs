/*
 * Holds the state the output view binds to: the collected test results, the count of tests still
 * pending, loading and usage flags, and the view shown in the content area. Per-severity messages
 * and star-sized grid lengths are not stored but computed from the result list on each read, so
 * every change to that list must be followed by raising their notifications, which AddTestResult
 * and the TestResults setter do through FireTestResultPropertyChanges. Dependent flags such as
 * IsFinishedLoading and IsAllowedToUse likewise have no fields and are refreshed by the setters
 * they derive from.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Properties = Zalmelin.Security.SecurityHealthCheck.Properties;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    internal class OutputPresentationModel : PresentationModel
    {
        /// <summary>
        /// A plain list with no change notification of its own, so adding to it directly skips the
        /// refresh that AddTestResult performs.
        /// </summary>
        IList<TestResult> testResults = new List<TestResult>();
        int unfinishedTestCount = 0;
        /// <summary>
        /// Starts as an empty control so the content area has a non-null view before one is
        /// assigned.
        /// </summary>
        UserControl contentView = new UserControl();
        bool isLoading = false;
        bool onAllLatestResults = true;
        bool m_isWorkstationOnly;
        bool m_overlayIsHitTestVisible;
        bool m_busyAnimationEnabled;
        bool m_uploadOptionsVisible;

        public bool OverlayIsHitTestVisible
        {
            get => m_overlayIsHitTestVisible;
            set
            {
                if (m_overlayIsHitTestVisible != value)
                {
                    m_overlayIsHitTestVisible = value;
                    OnPropertyChanged("OverlayIsHitTestVisible");
                }
            }
        }

        public bool BusyAnimationEnabled
        {
            get => m_busyAnimationEnabled;
            set
            {
                if (m_busyAnimationEnabled != value)
                {
                    m_busyAnimationEnabled = value;
                    OnPropertyChanged("BusyAnimationEnabled");
                }
            }
        }

        public bool UploadOptionsVisible
        {
            get => m_uploadOptionsVisible;
            set
            {
                if (m_uploadOptionsVisible != value)
                {
                    m_uploadOptionsVisible = value;
                    OnPropertyChanged("UploadOptionsVisible");
                }
            }
        }

        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                if (isLoading != value)
                {
                    isLoading = value;
                    // Also announces IsFinishedLoading and IsAllowedToUse, which are computed from
                    // this flag and would otherwise stay stale in bound views.
                    OnPropertyChanged(nameof(IsLoading));
                    OnPropertyChanged(nameof(IsFinishedLoading));
                    OnPropertyChanged(nameof(IsAllowedToUse));
                }
            }
        }

        public bool IsFinishedLoading
        {
            get { return !IsLoading; }
        }

        public bool OnAllLatestResults
        {
            get
            {
                return onAllLatestResults;
            }
            set
            {
                // Unlike most setters here, this raises notifications even when the value is
                // unchanged.
                onAllLatestResults = value;
                OnPropertyChanged(nameof(OnAllLatestResults));
                OnPropertyChanged(nameof(IsAllowedToUse));
            }
        }

        public bool IsAllowedToUse
        {
            // True only when loading has finished and the view is on the latest results; for
            // example, loading false and OnAllLatestResults true gives true.
            get { return IsFinishedLoading && OnAllLatestResults; }
        }

        public UserControl ContentView
        {
            get
            {
                return contentView;
            }
            set
            {
                if (contentView != value)
                {
                    contentView = value;
                    OnPropertyChanged("ContentView");
                }
            }
        }

        public int UnfinishedTestCount
        {
            get
            {
                return unfinishedTestCount;
            }
            set
            {
                if (unfinishedTestCount != value)
                {
                    unfinishedTestCount = value;
                    OnPropertyChanged(nameof(UnfinishedTestCount));
                    // The not-completed message embeds this count, so it is refreshed along with
                    // it.
                    OnPropertyChanged(nameof(NotCompletedSeverityMessage));
                }
            }
        }

        /// <summary>
        /// Adds to the existing list instead of replacing it, then raises notifications for the
        /// list and every value computed from it.
        /// </summary>
        public void AddTestResult(TestResult testResult)
        {
            TestResults.Add(testResult);
            FireTestResultPropertyChanges();
        }

        /// <summary>
        /// Raises TestResults and each severity message, grid length and AllTestsPassed, because
        /// all of them are recomputed from the list when read; a new property derived from
        /// severities needs adding here to stay current.
        /// </summary>
        void FireTestResultPropertyChanges()
        {
            OnPropertyChanged(nameof(TestResults));

            OnPropertyChanged(nameof(CriticalSeverityMessage));
            OnPropertyChanged(nameof(HighSeverityMessage));
            OnPropertyChanged(nameof(MediumSeverityMessage));
            OnPropertyChanged(nameof(LowSeverityMessage));
            OnPropertyChanged(nameof(InfoSeverityMessage));
            OnPropertyChanged(nameof(NoSeverityMessage));

            OnPropertyChanged(nameof(CriticalSeverityGridLength));
            OnPropertyChanged(nameof(HighSeverityGridLength));
            OnPropertyChanged(nameof(MediumSeverityGridLength));
            OnPropertyChanged(nameof(LowSeverityGridLength));
            OnPropertyChanged(nameof(InfoSeverityGridLength));
            OnPropertyChanged(nameof(NoSeverityGridLength));

            OnPropertyChanged(nameof(AllTestsPassed));
        }

        public IList<TestResult> TestResults
        {
            get
            {
                return testResults;
            }
            set
            {
                // Compared by reference, so assigning the same list again raises nothing, even if
                // its contents changed meanwhile.
                if (testResults != value)
                {
                    testResults = value;
                    FireTestResultPropertyChanges();
                }
            }
        }

        public int CountTestResultsForSeverity(Severity severity)
        {
            // Counts the results whose severity equals the argument; for Critical, High, Critical
            // it returns 2 for Critical.
            return TestResults.Where(result => result.Severity.Equals(severity)).ToList().Count;
        }

        public string CriticalSeverityMessage
        {
            // The resource string receives the count as its first format argument.
            get { return string.Format(Properties.Resources.CriticalSeverityMessage, CountTestResultsForSeverity(Severity.Critical)); }
        }

        public string HighSeverityMessage
        {
            get { return string.Format(Properties.Resources.HighSeverityMessage, CountTestResultsForSeverity(Severity.High)); }
        }

        public string MediumSeverityMessage
        {
            get { return string.Format(Properties.Resources.MediumSeverityMessage, CountTestResultsForSeverity(Severity.Medium)); }
        }

        public string LowSeverityMessage
        {
            get { return string.Format(Properties.Resources.LowSeverityMessage, CountTestResultsForSeverity(Severity.Low)); }
        }

        public string InfoSeverityMessage
        {
            get { return string.Format(Properties.Resources.InfoSeverityMessage, CountTestResultsForSeverity(Severity.Info)); }
        }

        public string NoSeverityMessage
        {
            get { return string.Format(Properties.Resources.NoSeverityMessage, CountTestResultsForSeverity(Severity.None)); }
        }

        public string NotCompletedSeverityMessage
        {
            get { return string.Format(Properties.Resources.NotCompletedSeverityMessage, UnfinishedTestCount); }
        }

        public GridLength CriticalSeverityGridLength
        {
            // Star sizing makes each column width proportional to its count: with 3 critical and 1
            // high result, the critical column takes three quarters of the width and the high
            // column one quarter, and a count of zero collapses the column.
            get { return new GridLength(CountTestResultsForSeverity(Severity.Critical), GridUnitType.Star); }
        }

        public GridLength HighSeverityGridLength
        {
            get { return new GridLength(CountTestResultsForSeverity(Severity.High), GridUnitType.Star); }
        }

        public GridLength MediumSeverityGridLength
        {
            get { return new GridLength(CountTestResultsForSeverity(Severity.Medium), GridUnitType.Star); }
        }

        public GridLength LowSeverityGridLength
        {
            get { return new GridLength(CountTestResultsForSeverity(Severity.Low), GridUnitType.Star); }
        }

        public GridLength InfoSeverityGridLength
        {
            get { return new GridLength(CountTestResultsForSeverity(Severity.Info), GridUnitType.Star); }
        }

        public GridLength NoSeverityGridLength
        {
            // Gets one star only when every result has severity None, so the no-severity column
            // then fills the space alone; otherwise it collapses to zero.
            get { return AllTestsPassed ? new GridLength(1, GridUnitType.Star) : new GridLength(0, GridUnitType.Star); }
        }

        public bool AllTestsPassed
        {
            // All returns true for an empty list, so before any result arrives this is true and
            // NoSeverityGridLength is one star.
            get { return testResults.All(result => result.Severity.Equals(Severity.None)); }
        }

        public bool IsWorkstationOnly
        {
            get => m_isWorkstationOnly;
            set
            {
                // Raises a notification on every assignment, whether or not the value changed.
                m_isWorkstationOnly = value;
                OnPropertyChanged(nameof(IsWorkstationOnly));
            }
        }
    }
}
