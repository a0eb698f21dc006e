using Microsoft.Win32;

namespace Zalmelin.Security.SecurityHealthCheck.UI
{
    /// <summary>
    /// Asks for an existing results file, as saved by the results screen.
    /// </summary>
    public class JsonFileDialog
    {
        private readonly OpenFileDialog m_dialog = new()
        {
            Filter = "Json file (*.json)|*.json|Text file (*.txt)|*.txt",
            CheckFileExists = true,
            CheckPathExists = true,
            Multiselect = false,
        };

        public string FileName => m_dialog.FileName;

        /// <summary>
        /// True when a file was chosen, false when the user cancelled.
        /// </summary>
        public bool? ShowDialog() => m_dialog.ShowDialog();
    }
}
