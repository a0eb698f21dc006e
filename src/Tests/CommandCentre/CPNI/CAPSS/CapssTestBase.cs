/*
 * Provides the shared behaviour for CAPSS tests: profile matching, a minimum-release gate, test
 * names prefixed with profile labels, and a fixed pair of possible severities, None and High.
 * ContainsProfile stores the running profiles that GetPrefixedTestName later reads. Until it has
 * been called, names come back without a prefix. The class also holds lists that derived tests can
 * draw on: privilege identifiers and HBUS device types as integers.
 */
using System.Collections.ObjectModel;
using System.Text;
using Zalmelin.Security.SecurityHealthCheck.Entities;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS;

abstract class CapssTestBase : Test
{

    /// <summary>
    /// Stays null until ContainsProfile or a derived override assigns it.
    /// </summary>
    private IEnumerable<Profile>? m_runningProfiles;

    /// <summary>
    /// Each identifier already includes its single quotes, so the entries can be joined straight
    /// into SQL text.
    /// </summary>
    public ReadOnlyCollection<String> AdminPrivileges { get; } = new List<string>
        {
            "'86840F01-4FD9-4EDA-89A2-B0F084DA0CA3'", "'AA743370-E0EF-460C-8541-BB15DC881CA4'",
            "'0D8E680E-CD59-42B8-AAE8-48F16528004E'", "'18DBE13F-EB7D-4F8E-B67A-A363C6F7EA2A'",
            "'4FBDB8C4-9835-4994-837D-3FAA6BCAB65C'", "'D4D41B1A-18F4-461F-890B-739D79E555E5'",
            "'8E1457A0-5662-49E5-A1F2-1A9CE100B72C'", "'93E05DA4-3D16-4F5C-B616-3A6401AC6528'",
            "'fa8e5848-cf3f-41ed-8b71-9e78c59dda94'", "'93e6fc67-89ba-4131-a107-5e7b9d7cfdd0'",
            "'7cdd0e56-e13e-44e1-825e-ba8e00760ac4'", "'3bc438d6-f3b5-4d7d-942d-1d38391723c5'",
            "'B291B132-7222-4E3B-99A6-4BCF895C39C5'", "'fb16d834-58e7-43ba-a24a-d9a283a1f42f'",
            "'85f47c68-146d-42e4-93f9-724d6b610b0d'", "'cccb55d6-ad14-4767-9a33-1c276894d5f9'",
            "'cd12c715-fee0-43a6-a5f7-594abac3eedc'", "'dc4bf720-0ace-4a6e-865e-70605660b8e5'",
            "'CDCB89FA-BF6A-47D1-9671-CC09B976ED38'", "'FB925E2C-AD71-4552-948A-78D1BCDDEB2D'",
            "'0ACE5FBE-A8E3-46A9-9138-835359D230AF'", "'85D2336F-C626-42E3-8FF9-93229537BF23'",
            "'67E761C0-0CCA-4D73-9C5D-90ECC1744F2C'", "'C79F0909-DC06-48CC-8FEE-001899B8C543'",
            "'623efa9d-b6bd-41f2-a746-9da64c3eedaf'", "'A2C5D9F2-28B9-4A89-A909-3A11253FC002'",
            "'25e65ea2-1ad0-4c67-8721-03f67206c845'", "'a4428b46-69dd-4679-8b7b-028001e28a03'",
            "'30C4EF0F-7008-4131-B4B4-B765B457A79B'", "'58A8801B-E776-4D54-BB5E-6C96779883DC'",
            "'46a255e8-c136-4373-adeb-a5a5eb071c18'", "'76BBCB2E-E83C-4394-8E10-36FAF95468BF'",
            "'6D6AB4FE-97DF-490B-B587-FFFFDA49E0E9'", "'309f0d13-6d57-44cd-905a-756b0bd49776'",
            "'D19CB6A6-7EED-4F19-89CE-92CA3497B1CC'", "'EC3AE3B7-355E-4BFF-B86A-A95FA022138C'",
            "'86e9ea79-e299-4cbc-a230-3b5de1921394'", "'eb2b0d61-4831-4691-9171-4db722882c7d'",
            "'76e499c1-0a17-4f1a-bad7-e177f9f7fe06'", "'25ebddb5-bff3-430f-999a-1d5c046950f3'",
            "'606d37ef-c5c1-4985-b7a5-7c108d8e4301'", "'1fbd631d-5a60-465f-999c-d36351bfa66e'",
            "'0d22d7db-bd68-4071-9cef-8d3191dc94af'", "'f783502f-c237-44b0-a934-4c23cf3a101d'",
            "'C5F441EA-701D-4F74-876D-2D3DAB1C8B58'", "'81b72ce3-e087-4048-9c4c-41ff4b3e6431'",
            "'7ee22287-3f6f-45d8-971f-bdf3361e86f3'", "'7079d2f5-b1f9-4658-aaed-e9f0ed2bcb88'",
            "'95031c8a-e860-41cb-b4f1-cd4d76e0fcec'", "'c1bea2ee-8a82-4bda-86c7-a1546a491bcd'",
            "'88cb4efc-2424-46df-9a13-7c8d7c7f600f'", "'1a973375-9fbe-448e-a2b8-7ea2162136e2'",
            "'2389967d-8c63-4651-a391-fdd5b86114ba'", "'b416845a-9b38-490c-b7a2-5038e5609de0'",
            "'152759a9-4421-423d-854c-2ab040454728'", "'380f37e5-117e-4180-9090-fc9c9d9ff059'",
            "'A421F05A-8F5C-42E2-BFF8-E8AC9367A3A2'", "'73b15a4b-2ad1-4d8e-8676-88a609b989be'",
            "'58245443-e1a1-4cd4-ab2b-a19e16992bab'", "'7600C732-5EAA-4250-A445-5A98DC16B5FC'",
            "'D849BE9B-5822-4BAB-94EA-B813A49309B7'", "'c96a4db6-8b78-43bf-a211-946b3e711800'",
            "'1c54298e-63b4-41e1-a5a0-2935b3064c49'", "'2da188a6-93b8-49e7-8181-5b4f8b1d7282'",
            "'0c04caf6-87d3-4ddb-8991-d356d4c7a381'", "'B86E9320-D6B3-497C-8AEE-FEA5BDF872C4'"
        }.AsReadOnly();
    /// <summary>
    /// The device-type enum values are held as ints.
    /// </summary>
    public ReadOnlyCollection<int> OpticalTamperIOBoards { get; } = new List<int>
    {
        (int)HBUSDeviceType.ioBoard6Input1RelayOpticalTamper,
        (int)HBUSDeviceType.ioBoard6Input1RelayOpticalTamperAndPowerDetect,
        (int)HBUSDeviceType.ioBoard6Input1RelayAndAdvancedContactStatesOpticalTamperAndPowerDetect
    }.AsReadOnly();

    protected CapssTestBase(ITestParams testParams) : base(testParams)
    {
    }

    public IEnumerable<Profile>? RunningProfiles
    {
        get
        {
            return m_runningProfiles;
        }
        set
        {
            m_runningProfiles = value;
        }
    }

    public const int CapssAdminLogoffTimeout = 15;
    public const int CapssNonAdminLogoffTimeout = 120;

    /// <summary>
    /// This is the minimum release for a test to run; derived tests may override it with a higher
    /// value.
    /// </summary>
    public virtual int GetVersionNumber() => 860;

    public override TestRunnability GetRunnability()
    {
        TestRunnability testRunnability = base.GetRunnability();
        // Only a Runnable result from the base can be downgraded, and any other state passes
        // through unchanged. For example, with a minimum of 870, release 865 gives
        // VersionNotSupported and release 870 stays Runnable.
        return testRunnability == TestRunnability.Runnable
            && TestParams.Version.Release < GetVersionNumber()
                ? TestRunnability.VersionNotSupported
                : testRunnability;
    }

    public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
    {
        // All profiles are stored before the CAPSS check, so the name prefix reflects them even
        // when this returns false.
        RunningProfiles = runningProfiles;
        return runningProfiles.Contains(Profile.CAPSS);
    }

    public bool ContainsAnyAacsProfile(IEnumerable<Profile> runningProfiles) => runningProfiles.Any(p => p.HasAacsProfile());

    public override string GetTestProfiles => Profile.CAPSS.ToString();

    public string GetCappsAndAacsProfile => $"{Profile.CAPSS} : {Profile.AacsAll.Description()}";

    /// <summary>
    /// Severities are limited to None and High, which matches the values the derived tests assign.
    /// </summary>
    protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        => new List<Severity>
        {
            Results.Severity.None,
            Results.Severity.High
        };

    /// <summary>
    /// Builds a prefix from the stored profiles. With CAPSS and AacsClass1Basic the result is
    /// "CAPSS/" plus the class 1 description, then ": " and the name. When both AACS classes are
    /// present they are shown as the single AacsAll description.
    /// </summary>
    public string GetPrefixedTestName(string testName)
    {
        if (RunningProfiles == null)
        {
            return testName;
        }

        StringBuilder testNameWithProfile = new StringBuilder();
        if (RunningProfiles.Contains(Profile.CAPSS))
        {
            testNameWithProfile.Append(Profile.CAPSS.ToString());
        }
        bool aacsClass1 = RunningProfiles.Contains(Profile.AacsClass1Basic);
        bool aacsClass2And3 = RunningProfiles.Contains(Profile.AacsClass2And3);
        if (aacsClass1 || aacsClass2And3)
        {
            // The slash is only added when CAPSS text is already present, so an AACS-only prefix
            // has no leading separator.
            if (testNameWithProfile.Length > 0)
            {
                testNameWithProfile.Append("/");
            }
            if (aacsClass1 && aacsClass2And3)
            {
                testNameWithProfile.Append(Profile.AacsAll.Description());
            }
            else
            {
                if (aacsClass1)
                {
                    testNameWithProfile.Append(Profile.AacsClass1Basic.Description());
                }
                else
                {
                    testNameWithProfile.Append(Profile.AacsClass2And3.Description());
                }
            }
        }

        // When no listed profile matched, the name is returned unchanged rather than with an empty
        // prefix.
        return testNameWithProfile.Length == 0 ? testName : $"{testNameWithProfile}: {testName}";
    }

    /// <summary>
    /// OperatorGroup and HbusDevice are Results.Item types built from an id and a name, with
    /// nothing added, for listing entities in result details.
    /// </summary>
    public class OperatorGroup : Results.Item
    {
        public OperatorGroup(int id, string name) : base(id, name)
        {

        }
    }

    public class HbusDevice : Results.Item
    {
        public HbusDevice(int id, string name) : base(id, name)
        {

        }
    }
}
