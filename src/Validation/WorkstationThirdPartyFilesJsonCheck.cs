using System.IO;
using Newtonsoft.Json.Linq;
using NLog;
using Zalmelin.Security.SecurityHealthCheck.Properties;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Validation;

/// <summary>
/// Passes when the list of installed third-party files, beside the program, reads as a JSON object.
/// </summary>
public class WorkstationThirdPartyFilesJsonCheck : IValidationCheck
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    public Task<string> IsValid()
    {
        try
        {
            JObject.Parse(File.ReadAllText(Constants.InstalledThirdPartyFilesFile));
            return Task.FromResult(string.Empty);
        }
        catch (Exception exception)
        {
            logger.Error(exception, "Failed to read " + Constants.InstalledThirdPartyFilesFile);
            return Task.FromResult(Resources.WorkstationThirdPartyFilesJsonError);
        }
    }
}
