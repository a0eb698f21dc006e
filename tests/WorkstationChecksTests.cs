/*
 * Checks WorkstationFilesNotTamperedTest against a temporary client folder and a files list
 * written at the fixed path the check reads. Each test gets its own temporary folder, which
 * Dispose deletes together with the files list. The shared collection keeps these tests from
 * running alongside ValidationTests, which use the same file.
 */
using Xunit;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace SecurityHealthCheck.UnitTests;

/// <summary>
/// The workstation files check, which reads the list of third-party files from the working folder.
/// </summary>
[Collection(WorkingFolderFiles.Name)]
public class WorkstationChecksTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts with its own empty folder.
    /// </summary>
    private readonly string m_clientFolder = Directory.CreateTempSubdirectory().FullName;

    public void Dispose()
    {
        File.Delete(Constants.InstalledThirdPartyFilesFile);
        Directory.Delete(m_clientFolder, true);
    }

    /// <summary>
    /// With no paths, the params array is empty, and the check reports UnspecifiedParams.
    /// </summary>
    private WorkstationFilesNotTamperedTest Check(params string[] paths) => new(new SetupDetails { WorkstationInstallationPaths = paths });

    [Fact]
    public void JoinsOnlyWorkstationRunsAndNeedsClientPaths()
    {
        Assert.True(Check().ContainsProfile([Profile.WorkstationOnly]));
        Assert.False(Check().ContainsProfile([Profile.Standard, Profile.CAPSS, Profile.AacsClass1Basic]));
        Assert.Equal(TestRunnability.UnspecifiedParams, Check().GetRunnability());
        // The named executable is never created in this test, so runnability only needs a path in
        // the list.
        Assert.Equal(TestRunnability.Runnable, Check(Path.Combine(m_clientFolder, "CCFT.exe")).GetRunnability());
    }

    [Fact]
    public async Task MissingFilesListIsCritical()
    {
        // Deleting the list first makes this case independent of earlier tests. One failed or
        // extra file is expected even though the client folder is empty.
        File.Delete(Constants.InstalledThirdPartyFilesFile);
        var result = await Check(Path.Combine(m_clientFolder, "CCFT.exe")).PerformTest(null);

        Assert.Equal(Severity.Critical, result.Severity);
        Assert.Equal(1, result.Summary["Number of failed or extra files"]);
    }

    [Fact]
    public async Task FilesListNotSignedByTheClientIsCritical()
    {
        var client = Path.Combine(m_clientFolder, "CCFT.exe");
        // Two bytes give the check a file to read. The list keys it as a lower-case path under
        // configclient, and per the test name the list's signature is not the client's own, which
        // is expected to be reported as Critical with a recommendation naming a genuine source.
        File.WriteAllBytes(client, [0x4D, 0x5A]);
        File.WriteAllText(Constants.InstalledThirdPartyFilesFile, """{ "signature": "AAEC", "filesHash": { "configclient\\ccft.exe": "AAEC" } }""");

        var result = await Check(client).PerformTest(null);

        Assert.Equal(Severity.Critical, result.Severity);
        Assert.Equal(1, result.FlaggedItemCount);
        Assert.Contains("genuine source", result.Recommendations.Single());
    }
}

/// <summary>
/// Both this class and ValidationTests use this name in their Collection attribute, so xUnit runs
/// their tests one after another rather than in parallel.
/// </summary>
[CollectionDefinition(Name)]
public class WorkingFolderFiles
{
    public const string Name = "Files in the working folder";
}
