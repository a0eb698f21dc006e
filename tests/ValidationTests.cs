/*
 * Checks the startup validation of the workstation third-party files list and the parsing of
 * command-line options. The files-list tests write and delete a file at a fixed path, so the class
 * shares a collection with WorkstationChecksTests to keep xUnit from running them in parallel.
 * xUnit disposes the class after each test, which removes the file.
 */
using Xunit;
using Zalmelin.Security.SecurityHealthCheck;
using Zalmelin.Security.SecurityHealthCheck.Properties;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Zalmelin.Security.SecurityHealthCheck.Validation;

namespace SecurityHealthCheck.UnitTests;

[Collection(WorkingFolderFiles.Name)]
public class ValidationTests : IDisposable
{
    public void Dispose() => File.Delete(Constants.InstalledThirdPartyFilesFile);

    [Fact]
    public async Task WorkstationFilesListThatReadsPasses()
    {
        // IsValid returns an empty string on success and the error resource text on failure; a
        // signature plus a filesHash map is enough to pass.
        File.WriteAllText(Constants.InstalledThirdPartyFilesFile, """{ "signature": "AAEC", "filesHash": { "client\\a.dll": "AAEC" } }""");

        Assert.Equal(string.Empty, await new WorkstationThirdPartyFilesJsonCheck().IsValid());
    }

    [Fact]
    public async Task WorkstationFilesListThatIsMalformedOrMissingFails()
    {
        File.Delete(Constants.InstalledThirdPartyFilesFile);
        Assert.Equal(Resources.WorkstationThirdPartyFilesJsonError, await new WorkstationThirdPartyFilesJsonCheck().IsValid());

        // The JSON is cut off after filesHash, and this truncated file gives the same error as a
        // missing one.
        File.WriteAllText(Constants.InstalledThirdPartyFilesFile, """{ "signature": "AAEC", "filesHash": """);

        Assert.Equal(Resources.WorkstationThirdPartyFilesJsonError, await new WorkstationThirdPartyFilesJsonCheck().IsValid());
    }

    [Fact]
    public void CommandLineOptionsAreRead()
    {
        var testId = Guid.NewGuid();

        // Switch names match regardless of case (/TEST here, /test below), and each value is taken
        // from the next argument.
        var options = RuntimeOptions.Parse(["/TEST", testId.ToString(), "/automation", "/cloudurl", "http://127.0.0.1:8085/api/shc"]);

        Assert.Equal(testId, options.SingleTestToRun);
        Assert.True(options.InAutomation);
        Assert.Equal("http://127.0.0.1:8085/api/shc", options.CloudUrl);

        // A value that is not a Guid leaves SingleTestToRun at Guid.Empty. /cloudurl as the last
        // argument, with nothing after it, leaves CloudUrl null instead of throwing.
        var defaults = RuntimeOptions.Parse(["/test", "not-a-guid", "/cloudurl"]);
        Assert.Equal(Guid.Empty, defaults.SingleTestToRun);
        Assert.False(defaults.InAutomation);
        Assert.Null(defaults.CloudUrl);
    }
}
