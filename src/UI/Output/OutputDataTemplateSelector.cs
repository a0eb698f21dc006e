/*
 * Picks the item template for an output list: pending tests, given as TestInfo, get the
 * not-completed template, finished results wrapped in DisplayFriendlyTestResult get the completed
 * one, and anything else falls back to the default.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System.Windows;
using System.Windows.Controls;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    internal class OutputDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CompletedTestDataTemplate { get; set; }
        public DataTemplate NotCompletedTestDataTemplate { get; set; }
        public DataTemplate DefaultDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is TestInfo)
            {
                return NotCompletedTestDataTemplate;
            }
            if (item is DisplayFriendlyTestResult)
            {
                return CompletedTestDataTemplate;
            }

            // A null item also lands here, since neither type test matches null.
            return DefaultDataTemplate;
        }
    }
}
