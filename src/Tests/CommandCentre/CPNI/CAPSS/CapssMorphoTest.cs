/*
 * Flags, at Info severity, a licence whose CCLimit.SagemFingerprintReaders limit is above zero.
 * ContainsProfile decides whether the test runs and also stores the matching profiles in
 * RunningProfiles. DoTestAsync only reads the licence limit.
 */
namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Base;
    using Results;
    using Utils;

    [TestID("70A046E7-F9C3-463B-B8B6-9D5C3033AE56")]
    internal class CapssMorphoTest : CapssTestBase
    {
        public CapssMorphoTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <summary>
        /// Unlike the other CAPSS tests, this one does not call the base check. It keeps only
        /// profiles for which HasCapssOrAacsClass2_3 is true and assigns them to RunningProfiles as
        /// a side effect. It then returns whether any profiles remain.
        /// </summary>
        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
        {
            // Override default as CAPSS needs AACS profiles too.
            RunningProfiles = runningProfiles.Where(p => p.HasCapssOrAacsClass2_3());

            return RunningProfiles.Any();
        }

        /// <summary>
        /// Appends the AACS class 2 and 3 description to the base profile text, separated by " : ".
        /// </summary>
        public override string GetTestProfiles => base.GetTestProfiles + " : " + Profile.AacsClass2And3.Description();

        public override string GetTestName() => GetPrefixedTestName("Check Morpho is not licensed");

        protected override string GetDescription()
        {
            return "Checks to ensure Morpho has not been licensed and therefore components have not been installed. \r\nInformational: Morpho components are not part of a Zalmelin High Security system.";
        }

        protected override Category GetCategory() => Category.Configuration;

        /// <summary>
        /// Only None and Info are listed, matching the two outcomes DoTestAsync can produce.
        /// </summary>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>
            {
                Severity.None,
                Severity.Info
            };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // The licence lookup runs on the thread pool through Task.Run. A limit of 0 leaves
            // severity None and count 0. Any positive limit gives Info, one recommendation and
            // count 1. Details stay empty in both cases.
            return await Task.Run(
                       () =>
                       {
                           var severity = Severity.None;
                           ICollection<string> recommendations = new List<string>();
                           IDictionary<string, object> summary = new Dictionary<string, object>();
                           IDictionary<string, object> details = new Dictionary<string, object>();

                           if (LicenseHelper.GetLimit(CCLimit.SagemFingerprintReaders) > 0)
                           {
                               severity = Severity.Info;
                               recommendations.Add("To meet High Security requirements, Morpho products and license should be removed.");
                           }

                           summary.Add("High Security system contains Morpho components", recommendations.Any());
                           return new TestResult(recommendations.Any() ? 1 : 0, severity, recommendations, summary, details);
                       });
        }
    }
}
