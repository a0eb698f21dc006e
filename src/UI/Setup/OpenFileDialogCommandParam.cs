/*
 * Carries the title and filter for OpenFileDialogCommand; the title also selects which path gets
 * set.
 */
namespace Zalmelin.Security.SecurityHealthCheck.UI.Setup;

public class OpenFileDialogCommandParam
{
    public string Filter { get; set; }
    public string Title { get; set; }
}
