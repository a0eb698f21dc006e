/*
 * Holds the progress of a test run for binding: setting NumberOfTests or CompletedTestCount raises
 * a change notice for that value and for ProgressPercent, and each new CurrentTestInfo adds one to
 * the completed count. The count starts at -1, so the first assigned test leaves it at 0.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    class ProgressPresentationModel : PresentationModel
    {
        private int completedTestCount = -1;
        private int numberOfTests = 1;
        public int NumberOfTests
        {
            get { return numberOfTests; }
            set
            {
                if (numberOfTests != value)
                {
                    numberOfTests = value;
                    OnPropertyChanged(nameof(NumberOfTests));
                    OnPropertyChanged(nameof(ProgressPercent));
                }
            }

        }
        public int CompletedTestCount
        {
            get { return completedTestCount; }
            set
            {
                if (completedTestCount != value)
                {
                    completedTestCount = value;
                    OnPropertyChanged(nameof(CompletedTestCount));
                    OnPropertyChanged(nameof(ProgressPercent));
                }
            }
        }

        private TestInfo currentTestInfo;
        public TestInfo CurrentTestInfo
        {
            get => currentTestInfo;
            set
            {
                if (currentTestInfo != value)
                {
                    currentTestInfo = value;
                    // Assigning the same test again is not counted; any different value, null
                    // included, is.
                    CompletedTestCount++;
                    OnPropertyChanged(nameof(CurrentTestInfo));
                }
            }
        }

        /// <summary>
        /// Call only after a test has been assigned; the text is stored on the current TestInfo
        /// itself.
        /// </summary>
        public void UpdateProgress(string progress)
        {
            CurrentTestInfo.Progress = progress;
        }

        public double ProgressPercent
        {
            get
            {
                // E.g. 4 tests with the third one current: count 2, so 200 / 4.0 = 50. Before any
                // test, -100 over the default of 1 gives -100.
                return (100 * CompletedTestCount) / (double)NumberOfTests; //Cast to double to get float value
            }
        }
    }
}
