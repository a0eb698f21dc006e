/*
 * Builds each check directly from a SetupDetails that carries only a server release, then asserts
 * its runnability, the profiles it joins, its display name and its test info. Most facts create a
 * fresh check per assertion. CpniTestNamesCarryTheRunningProfiles reuses one instance, since
 * ContainsProfile changes what GetTestName returns. Releases are written as integers, so 700
 * stands for 7.00.
 */
using Xunit;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.AlarmZone;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Card;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.AACS;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.ReaderAndTokens;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace SecurityHealthCheck.UnitTests;

/// <summary>
/// The rules of the alarm zone, CPNI, card and controller checks, on checks created with a
/// SetupDetails as TestSetCreator creates them.
/// </summary>
public class CheckRulesTests
{
    /// <summary>
    /// Only Version is set, with the release as its first argument; RecoveryCode and DeviceTree
    /// stay null and WorkstationInstallationPaths stays empty, so every check sees a server run.
    /// </summary>
    private static SetupDetails Server(int release) => new() { Version = new CommandCentreVersion(release, 100) };

    /// <summary>
    /// Any state other than Runnable, such as VersionNotSupported or UnspecifiedParams, counts as
    /// not running.
    /// </summary>
    private static bool Runs(ITest test) => test.GetRunnability() == TestRunnability.Runnable;

    [Fact]
    public void VersionGatesRefuseReleasesBelowTheirMinimum()
    {
        // Each pair brackets a check's minimum release: refused at the lower number and runnable
        // at the higher, so here the minimum lies above 690 and at most 700.
        Assert.False(Runs(new CrossControllerAlarmZonesTest(Server(690))));
        Assert.True(Runs(new CrossControllerAlarmZonesTest(Server(700))));

        Assert.False(Runs(new CapssMorphoTest(Server(850))));
        Assert.True(Runs(new CapssMorphoTest(Server(860))));
        Assert.False(Runs(new CapssSystemOperatorEnabledLogonTest(Server(860))));
        Assert.True(Runs(new CapssSystemOperatorEnabledLogonTest(Server(870))));
        // Here the step is one release, so this check's minimum is exactly 891.
        Assert.False(Runs(new AacsCredentialsDisabledTest(Server(890))));
        Assert.True(Runs(new AacsCredentialsDisabledTest(Server(891))));

        Assert.False(Runs(new T2xLogonCredentialsTest(Server(850))));
        Assert.True(Runs(new T2xLogonCredentialsTest(Server(860))));
        Assert.False(Runs(new CardholderWithDefaultPinCardsTest(Server(720))));
        Assert.True(Runs(new CardholderWithDefaultPinCardsTest(Server(730))));
        Assert.False(Runs(new WebDiagnosticsTest(Server(790))));
        Assert.True(Runs(new WebDiagnosticsTest(Server(800))));
    }

    [Fact]
    public void DialupCheckRunsOnlyBeforeItsLastRelease()
    {
        // This gate is an upper bound: the check runs at 840 but reports VersionNotSupported at
        // 850, the same state a minimum gate uses.
        Assert.True(Runs(new ControllersConfiguredForDialupTest(Server(840))));
        Assert.Equal(TestRunnability.VersionNotSupported, new ControllersConfiguredForDialupTest(Server(850)).GetRunnability());
    }

    [Fact]
    public void PivChecksNeedThePivLicence()
    {
        // Release 900 passes the version gates shown here, yet both checks report
        // VersionNotSupported; no licence is read in these tests, so PIV stays unlicensed.
        Assert.Equal(TestRunnability.VersionNotSupported, new PivCertificateValidationAtRegistrationTest(Server(900)).GetRunnability());
        Assert.Equal(TestRunnability.VersionNotSupported, new PivPeriodOfValidationTest(Server(900)).GetRunnability());
    }

    [Fact]
    public void EachFamilyJoinsItsOwnProfiles()
    {
        Profile[] standard = [Profile.Standard];
        Profile[] capss = [Profile.Standard, Profile.CAPSS];
        Profile[] aacsClass1 = [Profile.Standard, Profile.AacsClass1Basic];
        Profile[] aacsClass2And3 = [Profile.Standard, Profile.AacsClass1Basic, Profile.AacsClass2And3];

        var server = Server(900);
        Assert.True(new CrossControllerAlarmZonesTest(server).ContainsProfile(standard));
        Assert.False(new CrossControllerAlarmZonesTest(server).ContainsProfile([Profile.WorkstationOnly]));

        // Adding CAPSS to Standard drops this check, so joining is not a plain overlap of
        // profiles.
        Assert.False(new DisabledControllerTamperTest(server).ContainsProfile(capss));
        Assert.True(new DisabledControllerTamperTest(server).ContainsProfile(standard));

        Assert.False(new CapssOperatorLockoutDurationTest(server).ContainsProfile(standard));
        Assert.True(new CapssOperatorLockoutDurationTest(server).ContainsProfile(capss));
        Assert.True(new CapssOperatorLockoutDurationTest(server).ContainsProfile(aacsClass1));

        Assert.False(new CapssMorphoTest(server).ContainsProfile(aacsClass1));
        Assert.True(new CapssMorphoTest(server).ContainsProfile(aacsClass2And3));

        Assert.False(new AacsCredentialsDisabledTest(server).ContainsProfile(capss));
        Assert.True(new AacsCredentialsDisabledTest(server).ContainsProfile(aacsClass1));
    }

    [Fact]
    public void CpniTestNamesCarryTheRunningProfiles()
    {
        var test = new CapssSystemOperatorEnabledLogonTest(Server(900));
        Assert.Equal("System Operator Logon Enabled Alarm", test.GetTestName());

        // With all four profiles given, the name gains the prefix CAPSS/Aacs All.
        test.ContainsProfile([Profile.Standard, Profile.CAPSS, Profile.AacsClass1Basic, Profile.AacsClass2And3]);
        Assert.Equal("CAPSS/Aacs All: System Operator Logon Enabled Alarm", test.GetTestName());

        test.ContainsProfile([Profile.Standard, Profile.AacsClass2And3]);
        Assert.Equal("Aacs Class 2/3: System Operator Logon Enabled Alarm", test.GetTestName());

        var aacs = new AacsCredentialsDisabledTest(Server(900));
        // CAPSS is passed too, but the prefix names only Aacs Class 1 Basic, matching the earlier
        // fact that this check does not join CAPSS.
        aacs.ContainsProfile([Profile.CAPSS, Profile.AacsClass1Basic]);
        Assert.StartsWith("Aacs Class 1 Basic: ", aacs.GetTestName());
    }

    [Fact]
    public void TestInfoNamesTheCheckAndSortsItsSeverities()
    {
        var info = new CrossControllerAlarmZonesTest(Server(900)).GetTestInfo();

        Assert.Equal("Cross Controller Alarm Zones Test", info.Name);
        // Comparing the list with its own sorted, distinct copy asserts that PossibleSeverities is
        // already in rising order with no repeats.
        Assert.Equal(info.PossibleSeverities.OrderBy(s => s).Distinct(), info.PossibleSeverities);
        Assert.Equal(Profile.Standard.ToString(), info.PossibleProfiles);
    }

    [Fact]
    public void ControllerFirmwarePackagesStartAfterRelease810()
    {
        Assert.Contains("please upgrade to 8.20", new ControllerFirmwareTest(new SetupDetails { Version = new CommandCentreVersion(810, 500) }).GetTestInfo().Description);
        Assert.Contains("CVE severity", new ControllerFirmwareTest(Server(820)).GetTestInfo().Description);
    }

    [Fact]
    public void SeverityMaximumTakesTheHigherRank()
    {
        Assert.Equal(Severity.High, Severity.Low.Max(Severity.High));
        Assert.Equal(Severity.Critical, Severity.Critical.Max(Severity.Info));
        // Pass has the value of None, so its maximum with Info is Info.
        Assert.Equal(Severity.Info, Severity.Pass.Max(Severity.Info));
    }
}
