/*
 * Wraps a TestResult for display, passing most values through unchanged and turning the
 * recommendations and the summary and details objects into text for the UI. Selection state lives
 * here rather than in the result, and changes to it are reported through PropertyChanged so bound
 * views can update. Two wrappers are equal, and hash alike, when their results share an ID, so
 * collection lookups match by test rather than by wrapper instance.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using System;
using System.ComponentModel;
using System.Text;
using Newtonsoft.Json;
using Properties = Zalmelin.Security.SecurityHealthCheck.Properties;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    internal class DisplayFriendlyTestResult : INotifyPropertyChanged, IEquatable<DisplayFriendlyTestResult>
    {
        bool isSelected;

        public DisplayFriendlyTestResult(TestResult testResult)
        {
            TestResult = testResult;
        }

        public TestResult TestResult { get; }

        public string Name
        {
            get { return TestResult.Name; }
        }

        public string Description
        {
            get { return TestResult.Description; }
        }

        public Severity Severity
        {
            get { return TestResult.Severity; }
        }

        public Category Category
        {
            get { return TestResult.Category; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Setting the same value again raises no notification, which avoids redundant
                // refreshes of bound views.
                if (value == isSelected) return;
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public bool WasRun
        {
            get => TestResult.WasRun;
        }

        #region Detail Fields
        public string Recommendations
        {
            get
            {
                // Joins the recommendations one per line; for two entries "a" and "b" the builder
                // holds "a\r\nb\r\n" before trimming.
                var recommendationBuilder = new StringBuilder();
                foreach (var rec in TestResult.Recommendations)
                {
                    recommendationBuilder.AppendLine(rec);
                }
                // An empty recommendation list leaves the builder empty, so the trim is skipped
                // and an empty string is returned.
                if (recommendationBuilder.Length > 0)
                {
                    // Drops the line break left after the last entry, which is two characters
                    // because Environment.NewLine is two characters on Windows.
                    recommendationBuilder.Remove(recommendationBuilder.Length - 2, 2);
                }
                return recommendationBuilder.ToString();
            }
        }

        public int NumberOfFlaggedItems
        {
            get { return TestResult.FlaggedItemCount; }
        }

        public string NumberOfFlaggedItemsMessage
        {
            get { return string.Format(Properties.Resources.NumberOfFlaggedItemsMessage, NumberOfFlaggedItems); }
        }

        public string ExpandedInfo
        {
            get
            {
                var summaryObject = TestResult.Summary;
                var detailsObject = TestResult.Details;

                var formattedDetails = new StringBuilder();
                // The summary is written first as indented JSON, then the details on the following
                // line, each keeping its own indentation.
                formattedDetails.Append(JsonConvert.SerializeObject(summaryObject, Formatting.Indented));
                formattedDetails.AppendLine().Append(JsonConvert.SerializeObject(detailsObject, Formatting.Indented));
                return formattedDetails.ToString();
            }
        }
        #endregion


        public override string ToString()
        {
            return TestResult.ToString();
        }

        #region INotifyPropertyChange Implementations
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Equality
        /// <summary>
        /// An argument of any other type becomes null through the cast and so compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as DisplayFriendlyTestResult);
        public bool Equals(DisplayFriendlyTestResult other)
        {
            if (other == null)
            {
                return false;
            }

            // Only the IDs are compared, so separate wrapper instances, even with different
            // selection states, still count as equal.
            return TestResult.ID == other.TestResult.ID;
        }

        public override int GetHashCode() => TestResult.ID.GetHashCode();
        #endregion
    }
}
