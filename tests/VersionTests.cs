/*
 * Checks the parsing, text form and ordering of the version types. CommandCentreVersion holds a
 * release number such as 800 for 8.00 plus a build, and it compares by release and then build. The
 * controller types also keep a prefix and a letter suffix.
 */
using Xunit;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace SecurityHealthCheck.UnitTests;

public class VersionTests
{
    [Fact]
    public void CommandCentreVersionParsesPacksAndFormats()
    {
        // The parenthesised (QC9) tag is not part of the build, which stays 188.
        var version = new CommandCentreVersion("8.00.188(QC9)");

        Assert.Equal(800, version.Release);
        Assert.Equal(188, version.Build);
        // The build is padded to three digits, so 770 with build 5 prints as 7.70.005, and a
        // parsed 0 prints as 000.
        Assert.Equal("7.70.005", new CommandCentreVersion(770, 5).ToString());
        Assert.Equal("8.10.000", new CommandCentreVersion("8.10.0").ToString());
    }

    [Fact]
    public void CommandCentreVersionOrdersByReleaseThenBuild()
    {
        // Release outranks build: build 999 of 770 is still below build 0 of 800.
        Assert.True(new CommandCentreVersion(770, 999) < new CommandCentreVersion(800, 0));
        Assert.True(new CommandCentreVersion(800, 2) > new CommandCentreVersion(800, 1));
        Assert.True(new CommandCentreVersion("8.00.188") == new CommandCentreVersion(800, 188));
        Assert.True(new CommandCentreVersion(800) >= new CommandCentreVersion(800));
    }

    [Fact]
    public void NoInstalledVersionIsNeitherBelowNorAboveAnyVersion()
    {
        CommandCentreVersion missing = null;

        // A null version on the left must not throw. It is neither below nor at-or-above 700, so
        // both comparisons are false.
        Assert.False(missing < new CommandCentreVersion(700));
        Assert.False(missing >= new CommandCentreVersion(700));
        Assert.True(missing == null);
    }

    [Fact]
    public void ControllerVersionOrdersByReleaseBuildThenSuffix()
    {
        Assert.True(new ControllerPackageVersion("8.10.100") < new ControllerPackageVersion("8.20.001"));
        Assert.True(new ControllerPackageVersion("8.10.100") < new ControllerPackageVersion("8.10.101"));
        // A letter suffix ranks above the same number without one.
        Assert.True(new ControllerPackageVersion("8.10.100") < new ControllerPackageVersion("8.10.100a"));
        // The vCR prefix is optional on input and does not affect equality.
        Assert.Equal(new ControllerPackageVersion("vCR8.10.100"), new ControllerPackageVersion("8.10.100"));
    }

    [Fact]
    public void ControllerVersionsRoundTripTheirText()
    {
        Assert.Equal("vCR8.10.100ab", new ControllerPackageVersion("8.10.100ab").ToString());
        // ToString adds the vGR prefix and pads build 12 to 012.
        Assert.Equal("vGR9.00.012", new ControllerApplicationVersion("9.00.12").ToString());

        // This form has a b between release and build: 8.10b123 gives release 810 and build 123,
        // and it prints back with vGR added.
        var application = new ControllerApplicationVersion810("8.10b123");
        Assert.Equal(810, application.Release);
        Assert.Equal(123, application.Build);
        Assert.Equal("vGR8.10b123", application.ToString());
    }
}
