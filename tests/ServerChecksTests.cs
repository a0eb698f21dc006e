/*
 * Runs server-side checks against hand-built SetupDetails. Server sets a chosen release with no
 * recovery code, and Device builds device tree nodes whose info type comes from
 * DeviceTreeGenerator's map. The device test counts matching devices across nested levels. The
 * password, reader and site tests only ask GetRunnability how version and missing parameters gate
 * each check, and the email password test calls the private IsBlank on a blob encrypted here.
 */
using System.Reflection;
using System.Security.Cryptography;
using Xunit;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Password;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace SecurityHealthCheck.UnitTests;

/// <summary>
/// The device, password, reader and site checks, created with a SetupDetails as TestSetCreator
/// creates them.
/// </summary>
public class ServerChecksTests
{
    /// <summary>
    /// Leaving the recovery code null is what makes the password checks from release 770 onward
    /// report UnspecifiedParams below.
    /// </summary>
    private static SetupDetails Server(int release) => new() { Version = new CommandCentreVersion(release, 100), RecoveryCode = (string)null };

    /// <summary>
    /// Names and type text are derived from the ids, and each call gets a fresh Guid. typeId must
    /// be present in DeviceInfoTypeMap.
    /// </summary>
    private static Device Device(int id, int typeId, params Device[] children) =>
        new(id, "Device " + id, "Type " + typeId, Guid.NewGuid(), "", DeviceTreeGenerator.DeviceInfoTypeMap[typeId], children);

    [Fact]
    public async Task DevicesTestCountsItsTypeAtEveryLevel()
    {
        var details = Server(900);
        // Type 5 appears three times: under device 1, at the top, and under device 4. Expecting
        // three flags therefore shows that nested children are searched, and that types 117 and
        // 183 are not counted.
        details.DeviceTree = [Device(1, 117, Device(2, 5), Device(3, 183)), Device(4, 5, Device(5, 5))];

        var result = await new Controller5000Test(details).PerformTest(null);

        Assert.Equal(3, result.FlaggedItemCount);
        Assert.Equal(Severity.High, result.Severity);
        Assert.Single(result.Recommendations);
        // One detail entry with ChildDevices null is expected for each of the three flagged
        // devices.
        Assert.Equal(3, ((IEnumerable<Device>)result.Details["Devices Detail Info"]).Count(device => device.ChildDevices == null));
    }

    [Fact]
    public async Task DevicesTestWithoutItsTypePasses()
    {
        var details = Server(900);
        // Neither device is type 5, so nothing is flagged.
        details.DeviceTree = [Device(1, 117, Device(3, 183))];

        var result = await new Controller5000Test(details).PerformTest(null);

        Assert.Equal(0, result.FlaggedItemCount);
        Assert.Equal(Severity.None, result.Severity);
        Assert.Empty(result.Recommendations);
    }

    [Fact]
    public void PasswordChecksNeedTheRecoveryCodeFrom770()
    {
        // At release 760 these checks are Runnable even without a recovery code.
        ITest[] before = [new ArchivePasswordTest(Server(760)), new BlankOperatorPasswordTest(Server(760)), new MacroPasswordTest(Server(760))];
        Assert.All(before, test => Assert.Equal(TestRunnability.Runnable, test.GetRunnability()));

        ITest[] from770 = [new ArchivePasswordTest(Server(770)), new LogonBasedPasswordTest(Server(770)), new EmailPasswordTest(Server(900))];
        Assert.All(from770, test => Assert.Equal(TestRunnability.UnspecifiedParams, test.GetRunnability()));

        // Below its version gate, DefaultOperatorPasswordTest reports VersionNotSupported.
        Assert.Equal(TestRunnability.VersionNotSupported, new DefaultOperatorPasswordTest(Server(690)).GetRunnability());
    }

    [Fact]
    public async Task EmailPasswordThatDoesNotDecryptFailsTheCheck()
    {
        var key = new byte[32];
        using var aes = Aes.Create();
        aes.Key = key;
        // A blank password: no text, then the four zero bytes of the checksum.
        byte[] stored = [.. new byte[16], .. aes.EncryptCbc(new byte[4], new byte[16])];
        var test = new EmailPasswordTest(Server(900));
        Task<bool> IsBlank(byte[] aesKey) =>
            (Task<bool>)typeof(EmailPasswordTest).GetMethod("IsBlank", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(test, [aesKey, stored]);

        Assert.True(await IsBlank(key));
        // ThrowsAsync sees TestException only if IsBlank reports the failure through its returned
        // task; a throw during Invoke itself would arrive wrapped in TargetInvocationException.
        await Assert.ThrowsAsync<TestException>(() => IsBlank(Enumerable.Repeat((byte)1, 32).ToArray()));
    }

    [Fact]
    public void ReaderAndSiteVersionGatesRefuseOlderReleases()
    {
        // Each pair of asserts fixes a gate between two adjacent releases: 890 and 900 for the
        // reader check, 820 and 830 for key migration.
        Assert.Equal(TestRunnability.VersionNotSupported, new MorphoReaderDebugUIRegistryTest(Server(890)).GetRunnability());
        Assert.Equal(TestRunnability.Runnable, new MorphoReaderDebugUIRegistryTest(Server(900)).GetRunnability());
        Assert.Equal(TestRunnability.VersionNotSupported, new KeyMigrationPausedTest(Server(820)).GetRunnability());
        Assert.Equal(TestRunnability.Runnable, new KeyMigrationPausedTest(Server(830)).GetRunnability());
    }
}
