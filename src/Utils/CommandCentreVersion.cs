using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using NLog;

namespace Zalmelin.Security.SecurityHealthCheck.Utils;

/// <summary>
/// Release packs major and minor as major*100+minor, so 8.00.188 is Release 800, Build 188.
/// Ordering compares Release first, then Build.
/// </summary>
public class CommandCentreVersion : IComparable<CommandCentreVersion>
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    [JsonIgnore]
    public int Release { get; }

    [JsonIgnore]
    public int Build { get; }

    /// <summary>
    /// Release must already be in the packed form, for example 770 for 7.70.
    /// </summary>
    public CommandCentreVersion(int release, int build = 0)
    {
        this.Release = release;
        this.Build = build;
    }

    /// <summary>
    /// A bracketed tag and other non-digit characters are stripped before parsing, so
    /// "8.00.188(QC9)" yields Release 800 and Build 188. At least two dot-separated parts are
    /// required or indexing throws.
    /// </summary>
    public CommandCentreVersion(string version)
    {
        // Delete any non-digit characters from the version string.
        // e.g. 8.00.188(QC9)
        this.Release = VersionHelper.GetReleaseVersion(version);
        this.Build = VersionHelper.GetBuildVersion(version);
    }

    /// <summary>
    /// Returns null when the registry value cannot be read or is blank; any failure is logged at
    /// Info level and not rethrown.
    /// </summary>
    public static CommandCentreVersion InstalledVersion()
    {
        var ccVersionString = string.Empty;

        try
        {
            ccVersionString = VersionHelper.GetCommandCentreVersionString();
        }
        catch (Exception e)
        {
            logger.Info(e.Message);
        }

        if (!string.IsNullOrWhiteSpace(ccVersionString))
        {
            return new CommandCentreVersion(ccVersionString);
        }

        return null;
    }

    /// <summary>
    /// Compares the version with another version to be equal, greater or less than.
    /// </summary>
    /// <param name="other">The other version to be compared with.</param>
    /// <returns>Returns a value of -1 for less than, 0 for equal and 1 for greater than.</returns>
    public int CompareTo(CommandCentreVersion other)
    {
        // Throws NullReferenceException when other is null; the operators below avoid this only
        // for a null left operand.
        if (Release < other.Release)
            return -1;

        if (Release > other.Release)
            return 1;

        return this.Build.CompareTo(other.Build);
    }

    /// <summary>
    /// Overridden to compare the versions with another version to be equal.
    /// </summary>
    /// <param name="obj">The other object to be compared with.</param>
    /// <returns>Returns a value indicating if the object is equal to this version.</returns>
    public override bool Equals(object obj)
    {
        var version = obj as CommandCentreVersion;
        if (version == null)
            return false;

        return this.CompareTo(version) == 0;
    }

    public static bool operator ==(CommandCentreVersion v1, CommandCentreVersion v2)
    {
        if (v1 is null)
            return v2 is null;
        return v1.Equals(v2);
    }

    public static bool operator !=(CommandCentreVersion v1, CommandCentreVersion v2)
    {
        return !(v1 == v2);
    }

    public static bool operator <(CommandCentreVersion v1, CommandCentreVersion v2)
    {
        // With a null left operand the lifted comparison is false, so null is neither less nor
        // greater than any version.
        return v1?.CompareTo(v2) < 0;
    }

    public static bool operator >(CommandCentreVersion v1, CommandCentreVersion v2)
    {
        return v1?.CompareTo(v2) > 0;
    }

    public static bool operator <=(CommandCentreVersion v1, CommandCentreVersion v2)
    {
        return v1?.CompareTo(v2) <= 0;
    }

    public static bool operator >=(CommandCentreVersion v1, CommandCentreVersion v2)
    {
        return v1?.CompareTo(v2) >= 0;
    }

    /// <summary>
    /// Overridden to implement a hash code using the version properties.
    /// </summary>
    /// <returns>Returns the hash code of the version.</returns>
    public override int GetHashCode()
    {
        // Sum of the parts, so different versions can share a hash; equal versions always hash the
        // same.
        return Release.GetHashCode() + Build.GetHashCode();
    }

    /// <summary>
    /// Overridden ToString to return the version string.
    /// </summary>
    /// <returns>Returns a string representation of the version.</returns>
    public override string ToString()
    {
        var releaseString = this.Release.ToString();
        // Assumes Release has at least three digits; a value such as 50 makes the substring length
        // negative and throws.
        var major = releaseString.Substring(0, releaseString.Length - 2);

        var minor = releaseString.Substring(releaseString.Length - 2, 2);
        // For example, Release 800 and Build 5 format as "8.00.005".
        return string.Format("{0}.{1:00}.{2:000}", major, minor, this.Build);
    }

    internal static class VersionHelper
    {
        private static readonly string RegVersionKey = "Version";

        /// <summary>
        /// Retrieves the version number from the registry.
        /// </summary>
        /// <returns>A string representing the version.</returns>
        public static string GetCommandCentreVersionString()
        {
            try
            {
                return (string)RegistryHelper.GetCommandCentreRegistryValue(RegVersionKey);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Could not retrieve the version number from the Command Centre Registry", e);
            }
        }

        public static int GetReleaseVersion(string version)
        {
            var versions = SplitVersion(version);
            return CombineMajorMinorVersions(int.Parse(versions[0]), int.Parse(versions[1]));
        }

        private static int CombineMajorMinorVersions(int major, int minor)
        {
            return major * 100 + minor;
        }

        public static int GetBuildVersion(string version)
        {
            var versions = SplitVersion(version);
            return int.Parse(versions[versions.Length - 1]);
        }

        private static string[] SplitVersion(string unsplitVersion)
        {
            return Regex.Replace(unsplitVersion, @"\(.*\)|[^0-9.]", string.Empty).Split('.');
        }
    }
}
