/*
 * Fills the given details' DeviceTree and DeviceTreeGenerationTime before a run starts. A failure
 * is never thrown: it is logged and returned as a resource message, which callers of
 * IValidationCheck treat as a failed check.
 */
using System.Diagnostics;
using NLog;
using Zalmelin.Security.SecurityHealthCheck.Properties;
using Zalmelin.Security.SecurityHealthCheck.Results;

namespace Zalmelin.Security.SecurityHealthCheck.Validation;

/// <summary>
/// Reads the site's device tree from the database into the given details, with the time it took.
/// </summary>
public class GenerateDeviceTree : IValidationCheck
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    private readonly SetupDetails m_setupDetails;

    public GenerateDeviceTree(SetupDetails setupDetails)
    {
        m_setupDetails = setupDetails;
    }

    public async Task<string> IsValid()
    {
        try
        {
            var stopwatch = Stopwatch.StartNew();
            m_setupDetails.DeviceTree = await new DeviceTreeGenerator().Generate();
            // Elapsed is read after the await, so the time covers the whole generation, written in
            // TimeSpan form such as 00:00:01.2345678 for about 1.23 seconds.
            m_setupDetails.DeviceTreeGenerationTime = stopwatch.Elapsed.ToString();
            return string.Empty;
        }
        catch (Exception exception)
        {
            logger.Error(exception, "Failed to generate the device tree");
            // The assignment never ran, so the details keep the DeviceTree they had before this
            // call.
            return Resources.DeviceTreeRetrievalErrorMessage;
        }
    }
}
