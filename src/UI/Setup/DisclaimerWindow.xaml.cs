/*
 * Shows the disclaimer before setup. OK opens a new SetupWindow and closes this one, Cancel only
 * closes it, and hyperlinks open outside the application.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Setup;

/// <summary>
/// Interaction logic for DisclaimerWindow.xaml
/// </summary>
public partial class DisclaimerWindow
{
    public DisclaimerWindow()
    {
        InitializeComponent();
        CancelButton.Click += CancelButton_Click;
        OKButton.Click += OKButton_Click;
        // Binding the window to itself lets the XAML read VersionText.
        DataContext = this;
    }

    /// <summary>
    /// Combines the entry assembly's version, formatted by VersionString, with the resource title;
    /// the null-forgiving operators assume both the assembly and its version exist.
    /// </summary>
    public string VersionText => "v" + Assembly.GetEntryAssembly()!.GetName().Version!.VersionString() + " " + Properties.Resources.Title;

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
        new SetupWindow().Show();
        Close();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // UseShellExecute makes the operating system open the URI with its registered handler
        // instead of trying to start it as a program file.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.ToString())
        {
            UseShellExecute = true
        });
        // Marking the event handled stops the window from navigating to the link itself.
        e.Handled = true;
    }
}
