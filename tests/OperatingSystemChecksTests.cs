/*
 * Runs the operating system checks without reading the machine's real settings. Small private
 * subclasses of the four SChannel tests override GetGroupSettingsMap, so each test rates a
 * dictionary supplied here when PerformTest(null) is called. The service checks are reached
 * through reflection instead: their non-public rating methods are called by name with hand-built
 * versions, CVE tables or account names. All wrapped checks share one SetupDetails.
 */
using System.Reflection;
using Xunit;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.SChannel;
using Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace SecurityHealthCheck.UnitTests;

/// <summary>
/// The SChannel checks on settings maps given in place of the registry, and the service ratings.
/// </summary>
public class OperatingSystemChecksTests
{
    /// <summary>
    /// Only Version is set here, to release 900, build 100; the service account test reuses this
    /// object as well.
    /// </summary>
    private static readonly SetupDetails Details = new() { Version = new CommandCentreVersion(900, 100) };

    /// <summary>
    /// Each wrapper captures the constructor's dictionary and returns it unchanged, so the base
    /// test's rating logic runs on that map instead of the one it would build itself.
    /// </summary>
    private class Protocols(IReadOnlyDictionary<string, bool> settings) : SChannelProtocolsTest(Details)
    {
        protected override IReadOnlyDictionary<string, bool> GetGroupSettingsMap() => settings;
    }

    private class Ciphers(IReadOnlyDictionary<string, bool> settings) : SChannelCipherTest(Details)
    {
        protected override IReadOnlyDictionary<string, bool> GetGroupSettingsMap() => settings;
    }

    private class Hashes(IReadOnlyDictionary<string, bool> settings) : SChannelHashesTest(Details)
    {
        protected override IReadOnlyDictionary<string, bool> GetGroupSettingsMap() => settings;
    }

    private class KeyExchanges(IReadOnlyDictionary<string, bool> settings) : SChannelKeyExchangeAlgorithmTest(Details)
    {
        protected override IReadOnlyDictionary<string, bool> GetGroupSettingsMap() => settings;
    }

    /// <summary>
    /// Seven protocols, each with a client and a server entry, give fourteen keys, and only the two
    /// TLS 1.2 entries are on. The second block in the next test copies this map and flips two
    /// entries, so changing it shifts what counts as a mismatch there.
    /// </summary>
    private static readonly Dictionary<string, bool> IdealProtocols = new()
    {
        ["Multi-Protocol Unified Hello - Client"] = false, ["Multi-Protocol Unified Hello - Server"] = false,
        ["PCT 1.0 - Client"] = false, ["PCT 1.0 - Server"] = false, ["SSL 2.0 - Client"] = false, ["SSL 2.0 - Server"] = false,
        ["SSL 3.0 - Client"] = false, ["SSL 3.0 - Server"] = false, ["TLS 1.0 - Client"] = false, ["TLS 1.0 - Server"] = false,
        ["TLS 1.1 - Client"] = false, ["TLS 1.1 - Server"] = false, ["TLS 1.2 - Client"] = true, ["TLS 1.2 - Server"] = true,
    };

    [Fact]
    public async Task SChannelProtocolsRateTheWorstMismatch()
    {
        var ideal = await new Protocols(IdealProtocols).PerformTest(null);
        Assert.Equal(Severity.None, ideal.Severity);
        Assert.Empty(ideal.Recommendations);

        // Two entries are flagged here, yet one recommendation is expected and the severity is
        // only Low, not one result per flagged entry.
        var oldTls = await new Protocols(new Dictionary<string, bool>(IdealProtocols) { ["TLS 1.0 - Server"] = true, ["TLS 1.1 - Client"] = true }).PerformTest(null);
        Assert.Equal(Severity.Low, oldTls.Severity);
        Assert.Equal(2, oldTls.FlaggedItemCount);
        Assert.Single(oldTls.Recommendations);

        // Nothing in the registry means every protocol is enabled.
        var unset = await new Protocols(new Dictionary<string, bool>()).PerformTest(null);
        // An empty map is expected to flag 12 entries: the fourteen ideal keys minus the two TLS
        // 1.2 ones, which should be enabled anyway. Each flagged entry gets a detail row.
        Assert.Equal(Severity.Critical, unset.Severity);
        Assert.Equal(12, unset.FlaggedItemCount);
        Assert.Equal(12, unset.Details.Count);
    }

    [Fact]
    public async Task SChannelCiphersHashesAndKeyExchangesFlagWeakOnesAndMissingStrongOnes()
    {
        // Every NULL, DES, RC2 and RC4 entry is off, while AES, Triple DES 168 and an extra key
        // named Unlisted are on. From this mix exactly one flagged item, one recommendation and
        // Medium severity are expected.
        var ciphers = await new Ciphers(new Dictionary<string, bool>
        {
            ["NULL"] = false, ["DES 56/56"] = false, ["RC2 40/128"] = false, ["RC2 56/128"] = false, ["RC2 128/128"] = false,
            ["RC4 40/128"] = false, ["RC4 56/128"] = false, ["RC4 64/128"] = false, ["RC4 128/128"] = false,
            ["AES 128/128"] = true, ["AES 256/256"] = true, ["Triple DES 168"] = true, ["Unlisted"] = true,
        }).PerformTest(null);
        Assert.Equal(Severity.Medium, ciphers.Severity);
        Assert.Equal(1, ciphers.FlaggedItemCount);
        Assert.Single(ciphers.Recommendations);

        // Every hash here is switched off, so the single Medium flag cannot come from a weak hash
        // left on; it must come from what is off or absent.
        var hashes = await new Hashes(new Dictionary<string, bool> { ["MD5"] = false, ["SHA"] = false, ["SHA256"] = false }).PerformTest(null);
        Assert.Equal(Severity.Medium, hashes.Severity);
        Assert.Equal(1, hashes.FlaggedItemCount);

        // A map holding only Diffie-Hellman, switched off, is expected to flag one item at Low.
        var keyExchanges = await new KeyExchanges(new Dictionary<string, bool> { ["Diffie-Hellman"] = false }).PerformTest(null);
        Assert.Equal(Severity.Low, keyExchanges.Severity);
        Assert.Equal(1, keyExchanges.FlaggedItemCount);
    }

    /// <summary>
    /// If no non-public method has that name, GetMethod returns null and Invoke fails with
    /// NullReferenceException. If overloads share the name, GetMethod throws
    /// AmbiguousMatchException. Pass null as the target for static methods.
    /// </summary>
    private static object Call(Type type, string method, object target, params object[] args) =>
        type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(target, args);

    /// <summary>
    /// The CVE array goes in as one element of Call's argument array, next to the parsed version,
    /// rather than being spread into separate arguments.
    /// </summary>
    private static Severity CveRating(string installed, params Cve[] cves) =>
        (Severity)Call(typeof(ServiceVersionTest), "GetCveSeverity", null, new CommandCentreVersion(installed), cves);

    [Fact]
    public void ServiceVersionRatingFollowsTheCveTable()
    {
        Cve[] cves =
        [
            new("CVE-A", CveSeverity.Critical, "8.20.1259"),
            new("CVE-A", CveSeverity.Critical, "8.30.1359", false),
            new("CVE-B", CveSeverity.Medium, "8.50.2005", false),
        ];

        // The lowest fix leaves AffectsLowerReleases at its default, so older releases are caught.
        Assert.Equal(Severity.Critical, CveRating("8.10.100", cves));
        // 8.30.1300 is past the 8.20.1259 fix but below build 1359 of the same release, so the
        // second CVE-A entry still applies.
        Assert.Equal(Severity.Critical, CveRating("8.30.1300", cves));
        // The fixed build itself is expected to be unaffected.
        Assert.Equal(Severity.None, CveRating("8.30.1359", cves));
        // 8.40.100 is below CVE-B's 8.50.2005, but that entry passes false and 8.40 is a different
        // release, so no rating is expected.
        Assert.Equal(Severity.None, CveRating("8.40.100", cves));
        // A build below the fix within release 8.50 is caught, and the rating is that entry's
        // Medium.
        Assert.Equal(Severity.Medium, CveRating("8.50.2000", cves));
    }

    [Fact]
    public void ServiceVersionGapRating()
    {
        // The reference release comes first and the installed release second.
        Severity Gap(int installedRelease) =>
            (Severity)Call(typeof(ServiceVersionTest), "GetDefaultSeverity", null, new CommandCentreVersion(900), new CommandCentreVersion(installedRelease));

        Assert.Equal(Severity.Critical, Gap(820));
        Assert.Equal(Severity.High, Gap(850));
        Assert.Equal(Severity.Medium, Gap(860));
        // 855 lies between 850 (High) and 860 (Medium) yet is expected to give None, so the rating
        // is not a plain function of the distance from 900.
        Assert.Equal(Severity.None, Gap(855));
        Assert.Equal(Severity.None, Gap(870));
    }

    [Fact]
    public void ServiceAccountRating()
    {
        var test = new CommandCentreServiceUserTest(Details);
        // The method is looked up on ServiceUserTest, because GetMethod on the subclass type does
        // not return private methods declared on a base class; the subclass instance is still the
        // target.
        Severity Account(string user) => (Severity)Call(typeof(ServiceUserTest), "DetermineSeverity", test, user);

        Assert.Equal(Severity.Critical, Account("LocalSystem"));
        Assert.Equal(Severity.None, Account(@"NT AUTHORITY\Network Service"));
        Assert.Equal(Severity.Info, Account(@"DOMAIN\svc-account"));
    }
}
