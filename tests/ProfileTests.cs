/*
 * Checks the Profile flags' extension methods: Description gives readable names, including
 * combined values, and the Has helpers test membership in fixed groups of profiles.
 */
using Xunit;
using Zalmelin.Security.SecurityHealthCheck.Results;

namespace SecurityHealthCheck.UnitTests;

public class ProfileTests
{
    [Fact]
    public void DescriptionsComeFromTheAttribute()
    {
        Assert.Equal("Standard", Profile.Standard.Description());
        Assert.Equal("Aacs Class 1 Basic", Profile.AacsClass1Basic.Description());
        Assert.Equal("Aacs Class 2/3", Profile.AacsClass2And3.Description());
        Assert.Equal("CAPSS and All Aacs", Profile.CapssAndAllAacs.Description());
        // A combined value is described as its parts joined by a comma and a space, with CAPSS
        // listed first.
        Assert.Equal("CAPSS, Standard", (Profile.CAPSS | Profile.Standard).Description());
    }

    [Fact]
    public void MasksHoldTheirProfilesOnly()
    {
        Assert.True(Profile.AacsClass2And3.HasAacsProfile());
        Assert.True(Profile.AacsClass2And3.HasCapssOrAacsClass2_3());
        Assert.False(Profile.AacsClass1Basic.HasCapssOrAacsClass2_3());
        Assert.False(Profile.CAPSS.HasAacsProfile());
        Assert.True(Profile.CAPSS.HasCapssOrAacs());

        // Standard and WorkstationOnly are expected to fall outside the CAPSS-or-Aacs group.
        foreach (var outside in new[] { Profile.Standard, Profile.WorkstationOnly })
        {
            Assert.False(outside.HasCapssOrAacs());
        }
    }
}
