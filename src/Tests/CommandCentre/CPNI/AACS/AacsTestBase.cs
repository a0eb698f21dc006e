/*
 * Base class for the AACS tests. It limits them to AACS profiles, removes the CAPSS profile from
 * RunningProfiles, and reports a test as unsupported on releases below 891.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS;
using System.Collections.Generic;
using System.Linq;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.AACS
{
    abstract class AacsTestBase : CapssTestBase
    {
        protected AacsTestBase(ITestParams testParams) : base(testParams)
        {
        }

        /// <summary>
        /// RunningProfiles is reassigned with CAPSS filtered out before the answer is computed. The
        /// answer itself is still tested against the full, unfiltered list.
        /// </summary>
        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
        {
            RunningProfiles = runningProfiles.Where(p => p != Profile.CAPSS);

            return ContainsAnyAacsProfile(runningProfiles);
        }
        
        public override string GetTestProfiles => Profile.AacsAll.Description();

        public override int GetVersionNumber()
        {
            return 891;
        }

        /// <summary>
        /// The version gate applies only when the base result is Runnable. For example, Runnable
        /// with release 880 gives VersionNotSupported, and any other base result is returned
        /// unchanged.
        /// </summary>
        public override TestRunnability GetRunnability()
        {
            var checkVersion = base.GetRunnability();
            if (checkVersion == TestRunnability.Runnable && TestParams.Version.Release < GetVersionNumber())
            {
                return TestRunnability.VersionNotSupported;
            }

            return checkVersion;
        }
    }
}
