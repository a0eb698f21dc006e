using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    /// <summary>
    /// CVE Structure stores information about a CVE that we need to be aware of in larger scale tests
    /// </summary>
    public struct Cve
    {
        /// <summary>
        /// CVE Id, usually in the form CVE-YYYY-XXXX
        /// </summary>
        public readonly string Id;
        /// <summary>
        /// CVE Severity
        /// </summary>
        public readonly CveSeverity CveSeverity;
        /// <summary>
        /// Version this CVE was fixed in in our system
        /// </summary>
        public readonly CommandCentreVersion FixedIn;
        /// <summary>
        /// Flag for whether this CVE affects earlier versions of Command Centre or just the version it was fixed in
        /// </summary>
        public readonly bool AffectsLowerReleases;

        /// <summary>
        /// Constructor of the CVE structure
        /// </summary>
        /// <param name="id"></param>
        /// <param name="severity"></param>
        /// <param name="fixedInVersion"></param>
        /// <param name="affectsAllLowerReleases"></param>
        public Cve(string id,
            CveSeverity severity,
            string fixedInVersion,
            bool affectsAllLowerReleases = true)
        {
            Id = id;
            CveSeverity = severity;
            // The version string is parsed here, when the value is built, so a badly formed
            // version fails at the point where the CVE is declared.
            FixedIn = new CommandCentreVersion(fixedInVersion);
            // It defaults to true, meaning every lower release is treated as affected too unless
            // the caller says otherwise.
            AffectsLowerReleases = affectsAllLowerReleases;
        }
    }
}
