/*
 * Code-behind for the setup view. Once loaded, it takes focus and searches ContentView's visual
 * tree by name for the import button and the recovery-code text box, exposing them for
 * SetupPresenter. Either property stays null if no matching element is found.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Setup
{
    /// <summary>
    ///     Interaction logic for SetupView.xaml
    /// </summary>
    public partial class SetupView
    {
        public SetupView()
        {
            InitializeComponent();
        }

        public TextBox RecoveryCodeTextBox { get; private set; }
        public Button ImportRecoveryCodeButton { get; private set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Focus();
            ImportRecoveryCodeButton = FindElementByName<Button>(ContentView, nameof(ImportRecoveryCodeButton));
            RecoveryCodeTextBox = FindElementByName<TextBox>(ContentView, nameof(RecoveryCodeTextBox));
        }

        /// <summary>
        /// Depth-first search that returns the first descendant that is both a T and has the given
        /// Name. Children that are not FrameworkElement are skipped along with their subtrees, and
        /// null is returned when nothing matches.
        /// </summary>
        public T FindElementByName<T>(FrameworkElement element, string childName)
            where T : FrameworkElement
        {
            T result = null;
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                if (VisualTreeHelper.GetChild(element, i) is FrameworkElement child)
                {
                    if (child is T typedChild && child.Name == childName)
                    {
                        return typedChild;
                    }

                    result = FindElementByName<T>(child, childName);
                    if (result != null)
                    {
                        break;
                    }
                }
            }

            return result;
        }
    }
}
