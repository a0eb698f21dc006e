/*
 * Grades how far an installed service build lags behind a fixed current release, and whether any
 * known vulnerability entries apply to it, then reports the worse of the two. DoTestAsync reads
 * the executable path from the service object, gets the file's version and wraps it in
 * CommandCentreVersion. GetDefaultSeverity scores the Release gap, GetCveSeverity scores the
 * entries that CveAffectsVersion matches, and the higher Severity wins. CommandCentreVersionTest
 * is the concrete test built on this abstract class. A single flagged item and one fixed
 * recommendation are reported whenever the result is not None.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    /// <summary>
    /// Abstract, so only subclasses such as CommandCentreVersionTest run; they supply the service
    /// name and display name.
    /// </summary>
    public abstract class ServiceVersionTest : ServiceTest
    {
        protected ServiceVersionTest(ITestParams testParams, string serviceName) : this(testParams, serviceName, serviceName) { }

        protected ServiceVersionTest(ITestParams testParams, string serviceName, string displayServiceName) : base(testParams, serviceName, displayServiceName) { }

        public override string GetTestName()
        {
            return DisplayServiceName + " Version Test";
        }

        protected override string GetDescription()
        {
            return "If the Command Centre version is eight (or more) versions behind the current release the test is flagged with Critical Severity. If it is five, six, or seven versions behind the current release the test is flagged with High Severity. If it is four versions behind the current release the test is flagged with Medium Severity. " +
                   "The severity rating may be overridden if vulnerabilities have been published. See our website for details: https://security.zalmelin.com/security-advisories";
        }

        private int MinimumBuildVersion => 180;

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Medium, Severity.High, Severity.Critical };
        }

        /// <summary>
        /// Maps each of the four CveSeverity values to the Severity of the same name; any other
        /// value throws ArgumentException, which neither GetCveSeverity nor DoTestAsync catches.
        /// </summary>
        private static Severity ConvertCveSeverity(CveSeverity severity)
        {
            switch (severity)
            {
                case CveSeverity.Low:
                    return Severity.Low;
                case CveSeverity.Medium:
                    return Severity.Medium;
                case CveSeverity.High:
                    return Severity.High;
                case CveSeverity.Critical:
                    return Severity.Critical;
                default:
                    throw new ArgumentException("Invalid Severity");
            }
        }

        private string Recommendation => "Upgrade to the latest version of Command Centre.";

        /// <summary>
        /// Scores only the Release parts of the two versions. A gap of 90 returns Critical and 60
        /// gives High. Exactly 40 gives Medium, while a gap of 30, or a negative one when the
        /// installed Release is higher, gives None.
        /// </summary>
        private static Severity GetDefaultSeverity(CommandCentreVersion currentVersion, CommandCentreVersion serviceVersion)
        {
            var versionDifference = currentVersion.Release - serviceVersion.Release;

            if (versionDifference >= 80)
            {
                return Severity.Critical;
            }
            
            if (versionDifference >= 50)
            {
                return Severity.High;
            }
            
            if (versionDifference == 40)
            {
                return Severity.Medium;
            }

            return Severity.None;
        }

        /// <summary>
        /// An entry applies when the installed version is older than FixedIn and either
        /// AffectsLowerReleases is set or both versions share a Release. An installed version equal
        /// to FixedIn is not matched, because the comparison is strict.
        /// </summary>
        private static bool CveAffectsVersion(Cve cve, CommandCentreVersion installedVersion)
        {
            return installedVersion < cve.FixedIn &&
                   (cve.AffectsLowerReleases || cve.FixedIn.Release == installedVersion.Release);
        }

        /// <summary>
        /// Filters the entries with CveAffectsVersion, orders the matches by their CveSeverity
        /// integer value, highest first, and converts the first one; an empty list or no match
        /// gives None. The query is deferred, so Any and First each run the filter again.
        /// </summary>
        protected static Severity GetCveSeverity(CommandCentreVersion installedVersion, IEnumerable<Cve> cveList)
        {
            var orderedCveList = cveList.Where(cve => CveAffectsVersion(cve, installedVersion)).
                OrderByDescending(cve => (int)cve.CveSeverity);

            if (orderedCveList.Any())
            {
                return ConvertCveSeverity(orderedCveList.First().CveSeverity);
            }

            return Severity.None;
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // A fixed reference release used for the gap calculation and also reported in
            // Parameters; nothing changes it at run time, so the gap is always measured against
            // this build.
            var currentReleaseVersion = new CommandCentreVersion("9.00.1247");

            var flaggedItemCount = 0;
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            var service = await GetService();
            summary.Add("Installed", service != null );

            if (service != null)
            {
                // Quote characters are stripped from PathName so that a quoted executable path can
                // be passed to FileVersionInfo.GetVersionInfo.
                var serviceVersion =
                    FileVersionInfo.GetVersionInfo(
                        Regex.Replace(service["PathName"].ToString(), "\\\"", string.Empty));
                // CommandCentreVersion parses FileVersion, and the same object feeds both the gap
                // check and the vulnerability check.
                var installedVersion = new CommandCentreVersion(serviceVersion.FileVersion);
                var defaultSeverity = GetDefaultSeverity(currentReleaseVersion, installedVersion);
                
                // Rebuilt on each run. Several entries share an identifier but have different
                // FixedIn values, and each is tested on its own; one identifier can match more
                // than once without changing the outcome, since only the highest severity is kept.
                var cveList = new List<Cve>(){ 
                    new Cve("CVE-2021-23140", CveSeverity.Critical, "8.20.1259"),
                    new Cve("CVE-2021-23140", CveSeverity.Critical, "8.30.1359", false),
                    new Cve("CVE-2021-23140", CveSeverity.Critical, "8.40.1888", false),
                    new Cve("CVE-2021-23193", CveSeverity.High, "8.20.1282"),
                    new Cve("CVE-2021-23193", CveSeverity.High, "8.30.1402", false),
                    new Cve("CVE-2021-23193", CveSeverity.High, "8.40.2036", false),
                    new Cve("CVE-2021-23193", CveSeverity.High, "8.50.2005", false),
                    new Cve("CVE-2021-23197", CveSeverity.Medium, "8.50.2005", false),
                    
                    new Cve("CVE-2021-23146", CveSeverity.High, "8.10.1284"),
                    new Cve("CVE-2021-23146", CveSeverity.High, "8.20.1259", false),
                    new Cve("CVE-2021-23146", CveSeverity.High, "8.30.1359", false),
                    new Cve("CVE-2021-23146", CveSeverity.High, "8.40.1888", false),

                    new Cve("CVE-2022-26348", CveSeverity.High, "8.30.1467"),
                    new Cve("CVE-2022-26348", CveSeverity.High, "8.40.2213", false),
                    new Cve("CVE-2022-26348", CveSeverity.High, "8.50.2241", false),
                    new Cve("CVE-2022-26348", CveSeverity.High, "8.60.1646", false),

                    new Cve("CVE-2022-0778", CveSeverity.High, "vEL8.30.1475", false),
                    new Cve("CVE-2022-0778", CveSeverity.High, "vEL8.40.2217", false),
                    new Cve("CVE-2022-0778", CveSeverity.High, "vEL8.50.2250", false),
                    new Cve("CVE-2022-0778", CveSeverity.High, "vEL8.60.1686", false),
                    new Cve("CVE-2022-0778", CveSeverity.High, "vEL8.70.1466", false),

                    new Cve("CVE-2023-23568", CveSeverity.Medium, "vEL8.90.1318", false),
                    new Cve("CVE-2023-23568", CveSeverity.Medium, "vEL8.80.1192", false),
                    new Cve("CVE-2023-23568", CveSeverity.Medium, "vEL8.70.2185", false),
                    new Cve("CVE-2023-23568", CveSeverity.Medium, "vEL8.60.2347", false),
                    new Cve("CVE-2023-23568", CveSeverity.Medium, "vEL8.50.2831"),
                    new Cve("CVE-2023-22363", CveSeverity.Medium, "vEL8.80.1192", false),
                    new Cve("CVE-2023-25074", CveSeverity.High, "vEL8.90.1318", false),
                    new Cve("CVE-2023-25074", CveSeverity.High, "vEL8.80.1192", false),
                    new Cve("CVE-2023-25074", CveSeverity.High, "vEL8.70.2185", false),
                    new Cve("CVE-2023-25074", CveSeverity.High, "vEL8.60.2347", false),
                    new Cve("CVE-2023-25074", CveSeverity.High, "vEL8.50.2831"),

                    new Cve("CVE-2023-22428", CveSeverity.High, "v8.80.1192", false),
                    new Cve("CVE-2023-22428", CveSeverity.High, "v8.70.2185", false),
                    new Cve("CVE-2023-22428", CveSeverity.High, "v8.60.2347", false),
                    new Cve("CVE-2023-22428", CveSeverity.High, "v8.50.2831"),

                    new Cve("CVE-2023-23570", CveSeverity.Medium, "vEL8.90.1620"),
                    new Cve("CVE-2023-23584", CveSeverity.Medium, "vEL8.60.2039"),
                    new Cve("CVE-2023-23584", CveSeverity.Medium, "vEL8.70.1787", false),
                    new Cve("CVE-2023-23576", CveSeverity.Medium, "vEL8.60.2550"),
                    new Cve("CVE-2023-23576", CveSeverity.Medium, "vEL8.70.2375", false),
                    new Cve("CVE-2023-23576", CveSeverity.Medium, "vEL8.80.1369", false),
                    new Cve("CVE-2023-23576", CveSeverity.Medium, "vEL8.90.1620", false),
                    };

                var cveSeverity = GetCveSeverity(installedVersion, cveList);

                // The Severity comparison keeps the worse of the two: a default of Medium and a
                // matched High entry give High, while no match leaves the Release-gap result.
                severity = cveSeverity > defaultSeverity ? cveSeverity : defaultSeverity;

                // The count is set to 1, not incremented, so a result never reports more than one
                // flagged item.
                if (severity != Severity.None)
                {
                    flaggedItemCount = 1;
                    recommendations.Add(Recommendation);
                }
                
                // Records the raw file version string, not the parsed CommandCentreVersion.
                summary.Add("Current Version", serviceVersion.FileVersion);
            }

            var testResult = new TestResult(flaggedItemCount, severity, recommendations, summary, details);
            // These parameters are added whether or not the service was found.
            testResult.Parameters.Add("Service Name", ServiceName);
            testResult.Parameters.Add("Current Release Version", currentReleaseVersion);
            testResult.Parameters.Add("Minimum Build Version", MinimumBuildVersion);
            testResult.PossibleSeverities = new Severity[0];

            return testResult;
        }
    }

    /// <summary>
    /// The concrete test for the main service: it always reports itself as runnable, files under
    /// Configuration, and uses a fixed name instead of the display-name form.
    /// </summary>
    [TestID("67A33848-A31B-4F02-90B7-E786CF80B492")]
    public class CommandCentreVersionTest : ServiceVersionTest
    {
        public CommandCentreVersionTest(ITestParams testParams) : base(testParams, "FT Command Centre Service", "Command Centre Service") { }

        public override string GetTestName()
        {
            return "Command Centre Version Test";
        }

        public override TestRunnability GetRunnability()
        {
            return TestRunnability.Runnable;
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }
    }
}
