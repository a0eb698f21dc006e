using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;

namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    /// <summary>
    /// Provides the ability to map an selected test sets based on the running profiles that correspond to the test's explicit settings
    /// </summary>
    [Flags]
    public enum Profile
    {
        /// <summary>
        /// Single profiles take one bit each, 1 &lt;&lt; 0 to 1 &lt;&lt; 9. A new single profile
        /// needs an unused bit, or it will overlap the combinations.
        /// </summary>
        [Description("None")] None = 0,
        [Description("Aacs 1.3")] Aacs1_3 = 1 << 0,
        [Description("Aacs 1.4")] Aacs1_4 = 1 << 1,
        [Description("Aacs 1.7")] Aacs1_7 = 1 << 2,
        [Description("CAPSS")] CAPSS = 1 << 3,
        [Description("PLDP for Passport Offices")] PLDP = 1 << 4,
        [Description("Aacs Class 1 Basic")] AacsClass1Basic = 1 << 5,
        [Description("Aacs Class 2")] AacsClass2 = 1 << 6,
        [Description("Aacs Class 3")] AacsClass3 = 1 << 7,
        /// <summary>
        /// 1 + 2 + 4 + 32 + 64 + 128 = 231. CAPSS (8) and PLDP (16) are not included.
        /// </summary>
        [Description("Aacs All")] AacsAll = Aacs1_3 | Aacs1_4 | Aacs1_7 | AacsClass1Basic | AacsClass2 | AacsClass3,
        /// <summary>
        /// 8 + 64 + 128 = 200.
        /// </summary>
        [Description("CAPSS and Aacs Class 2/3")] CapssAndAaacsClass2And3 = CAPSS | AacsClass2 | AacsClass3,
        /// <summary>
        /// 8 | 231 = 239.
        /// </summary>
        [Description("CAPSS and All Aacs")] CapssAndAllAacs = CAPSS | AacsAll,
        [Description("Aacs Class 2/3")] AacsClass2And3 = AacsClass2 | AacsClass3,
        /// <summary>
        /// Standard and WorkstationOnly are not part of any combination, so the Has* checks below
        /// never match them.
        /// </summary>
        [Description("Standard")] Standard = 1 << 8,
        [Description("Workstation Only")] WorkstationOnly = 1 << 9,
    }

    public static class ProfileExtensions
    {
        public static string Description(this Profile profile)
        {
            // Get the Description attribute value for the enum value; a combination with no
            // member of its own has no field, and gives its flag names.
            FieldInfo fi = profile.GetType().GetField(profile.ToString());
            // For example, Aacs1_3 | PLDP gives "Aacs1_3, PLDP". A value equal to a combined
            // member, such as 200, gets that member's description.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi?.GetCustomAttributes(typeof(DescriptionAttribute), false) ?? [];
            return attributes.Length > 0 ? attributes.First().Description : profile.ToString();
        }

        public static bool HasAacsProfile(this Profile profile)
        {
            // True when any one of the bits is set, not all of them. Aacs1_3 alone gives true.
            return (profile & Profile.AacsAll) > 0;
        }

        public static bool HasCapssOrAacsClass2_3(this Profile profile)
        {
            return (profile & Profile.CapssAndAaacsClass2And3) > 0;
        }

        public static bool HasCapssOrAacs(this Profile profile)
        {
            return (profile & Profile.CapssAndAllAacs) > 0;
        }
    }
}
