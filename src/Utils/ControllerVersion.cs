using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Newtonsoft.Json;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Utils;

/// <summary>
/// A controller version such as vCR8.10.123abc, parsed into a packed Release (major*100+minor), a
/// numeric Build and a letter Suffix. Ordering uses Release, Build and then Suffix; Prefix and
/// Infix are ignored.
/// </summary>
public class ControllerVersionBase : IComparable<ControllerVersionBase>
{
    [JsonIgnore]
    public string Prefix { get; }

    [JsonIgnore]
    public int Release { get; }

    [JsonIgnore]
    public int Build { get; }

    [JsonIgnore]
    public string Infix { get; }

    [JsonIgnore]
    public string Suffix { get; }

    /// <summary>
    /// Empty unless a CVE-tagged constructor supplied one.
    /// </summary>
    [JsonIgnore]
    public string RelatedCVE { get; } = "";
    [JsonIgnore]
    public bool AffectsAllPreviousVersions;

    public ControllerVersionBase(string version, string prefix)
    {
        this.Prefix = prefix;
        this.Release = GetReleaseVersion(version);
        this.Build = GetBuildVersion(version);
        // Virtual call from the base constructor: the overrides run before any derived constructor
        // body, so they must not depend on derived fields.
        this.Infix = GetInfix();
        this.Suffix = GetSuffix(version);
    }

    public ControllerVersionBase(string version, string prefix, string relatedCVE, bool affectsAllPreviousVersions = false) : this(version, prefix)
    {
        this.RelatedCVE = relatedCVE;
        this.AffectsAllPreviousVersions = affectsAllPreviousVersions;
    }

    /// <summary>
    /// Compares the version with another version to be equal, greater or less than.
    /// </summary>
    /// <param name="other">The other version to be compared with.</param>
    /// <returns>Returns a value of -1 for less than, 0 for equal and 1 for greater than.</returns>
    public int CompareTo(ControllerVersionBase other)
    {
        if (Release < other.Release)
            return -1;

        if (Release > other.Release)
            return 1;

        if (Build < other.Build)
            return -1;

        if (Build > other.Build)
            return 1;

        // Suffix ordering is culture-sensitive string comparison, so "" sorts before any letter
        // suffix.
        return Suffix.CompareTo(other.Suffix);
    }

    /// <summary>
    /// Overridden to compare the versions with another version to be equal.
    /// </summary>
    /// <param name="obj">The other object to be compared with.</param>
    /// <returns>Returns a value indicating if the object is equal to this version.</returns>
    public override bool Equals(object obj)
    {
        var version = obj as ControllerVersionBase;
        if (version == null)
            return false;

        return this.CompareTo(version) == 0;
    }

    public static bool operator ==(ControllerVersionBase v1, ControllerVersionBase v2)
    {
        if (v1 is null)
            return v2 is null;
        return v1.Equals(v2);
    }

    public static bool operator !=(ControllerVersionBase v1, ControllerVersionBase v2)
    {
        return !(v1 == v2);
    }

    public static bool operator <(ControllerVersionBase v1, ControllerVersionBase v2)
    {
        // Unlike the CommandCentreVersion operators, these throw when the left operand is null.
        return v1.CompareTo(v2) < 0;
    }

    public static bool operator >(ControllerVersionBase v1, ControllerVersionBase v2)
    {
        return v1.CompareTo(v2) > 0;
    }

    public static bool operator <=(ControllerVersionBase v1, ControllerVersionBase v2)
    {
        return v1.CompareTo(v2) <= 0;
    }

    public static bool operator >=(ControllerVersionBase v1, ControllerVersionBase v2)
    {
        return v1.CompareTo(v2) >= 0;
    }

    /// <summary>
    /// Overridden to implement a hash code using the version properties.
    /// </summary>
    /// <returns>Returns the hash code of the version.</returns>
    public override int GetHashCode()
    {
        // Leaves out Prefix and Infix, as Equals does, so versions that compare equal hash alike.
        return Release.GetHashCode() + Build.GetHashCode() + Suffix.GetHashCode();
    }

    private int GetReleaseVersion(string version)
    {
        var versions = SplitVersion(version);
        return CombineMajorMinorVersions(int.Parse(versions[0]), int.Parse(versions[1]));
    }

    /// <summary>
    /// Overridden ToString to return the version string.
    /// </summary>
    /// <returns>Returns a string representation of the version.</returns>
    public override string ToString()
    {
        var releaseString = this.Release.ToString();
        var major = releaseString.Substring(0, releaseString.Length - 2);

        var minor = releaseString.Substring(releaseString.Length - 2, 2);
        return string.Format("{0}{1}.{2:00}{3}{4:000}{5}", this.Prefix, major, minor, this.Infix, this.Build, this.Suffix);
    }

    private int GetBuildVersion(string version)
    {
        var versions = SplitVersion(version);
        return int.Parse(versions[versions.Length - 1]);
    }

    protected virtual string GetInfix()
    {
        return ".";
    }

    protected virtual string GetSuffix(string version)
    {
        var versions = version.Split('.');
        // Keeps only the non-digit, non-hyphen characters of the last dot part, so "123abc" gives
        // suffix "abc".
        return Regex.Replace(versions[versions.Length - 1], @"[\d-]", string.Empty);
    }

    private int CombineMajorMinorVersions(int major, int minor)
    {
        return major * 100 + minor;
    }

    protected virtual string[] SplitVersion(string unsplitVersion)
    {
        return Regex.Replace(unsplitVersion, @"[^0-9.]", string.Empty).Split('.');
    }
}

public class ControllerPackageVersion : ControllerVersionBase
{
    public Severity CveSeverity = Severity.None;

    public ControllerPackageVersion(string version) : base(version, "vCR")
    {
    }

    public ControllerPackageVersion(string version, string relatedCVE, Severity cveSeverity, bool affectsAllPreviousVersions = false) : base(version, "vCR", relatedCVE, affectsAllPreviousVersions)
    {
        CveSeverity = cveSeverity;
    }
}

public class ControllerApplicationVersion : ControllerVersionBase
{
    public ControllerApplicationVersion(string version) : base(version, "vGR")
    {
    }
}

/// <summary>
/// Newer application versions use 'b' before the build, as in 8.10b123; 'b' is treated as a dot
/// when splitting, and ToString puts it back as the infix.
/// </summary>
public class ControllerApplicationVersion810 : ControllerVersionBase
{
    public ControllerApplicationVersion810(string version) : base(version, "vGR")
    {
    }

    protected override string GetSuffix(string version)
    {
        // Replacing 'b' first keeps the build-separator 'b' out of the suffix.
        var versions = version.Replace('b', '.').Split('.');
        return Regex.Replace(versions[versions.Length - 1], @"[\d-]", string.Empty);
    }

    protected override string GetInfix()
    {
        return "b";
    }

    protected override string[] SplitVersion(string unsplitVersion)
    {
        return Regex.Replace(unsplitVersion.Replace('b', '.'), @"[^0-9.]", string.Empty).Split('.');
    }
}
