/*
 * Runs the shared file-tamper check against client executables given in the test parameters
 * instead of a registry install path. Each executable's folder becomes an install path with the
 * executable as its signer file. File paths are rewritten to start with the folder name that the
 * dictionary maps from that executable's file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
    /// <summary>
    /// Checks if the 3rd party COTS files are not tampered with from the Workstations.
    /// </summary>
    [TestID("4D935584-1805-4DEC-BB9E-8693B1247EF9")]
    internal class WorkstationFilesNotTamperedTest : FilesNotTamperedTest
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer. An executable name in any other casing, or
        /// any executable not listed, makes GetBaseDirectoryName throw.
        /// </summary>
        private static readonly Dictionary<string, string> ApplicationToRelativePathDict =
            new Dictionary<string, string>
            {
                { "CCFT.exe", @"ConfigClient" },
                { "CommandCentreClient.exe", @"Client" },
                { "VMCABClient.exe", @"vmclient\files" },
                { "VMKiosk.exe", @"vmkiosksetup\vmkiosk" }
            };

        public WorkstationFilesNotTamperedTest(ITestParams testParams) : base(testParams)
        {
        }

        public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
        {
            return runningProfiles.Contains(Profile.WorkstationOnly);
        }

        public override TestRunnability GetRunnability()
        {
            // Runnability depends only on at least one workstation path being supplied, and the
            // base checks are not consulted.
            return TestParams.WorkstationInstallationPaths.Any() ? TestRunnability.Runnable : TestRunnability.UnspecifiedParams;
        }

        protected override void InitialiseTestRun()
        {
            InstallationPaths.AddRange(TestParams.WorkstationInstallationPaths.Select(path =>
            {
                return new InstallPathAndSignerFile() { Path = Path.GetDirectoryName(path), SignerPath = path};
            }));

            HashFilePath = "InstalledThirdPartyFiles.json";
        }

        /// <summary>
        /// Example: path D:\Apps\Client\CommandCentreClient.exe and file D:\Apps\Client\Lib\x.dll
        /// give Client\Lib\x.dll, which is lowercased to client\lib\x.dll.
        /// </summary>
        protected override string GetRelativePathFor(string path, string fileFullPath)
        {
            var basePath = GetBaseDirectoryName(path);

            // Get file's relative path based on base path
            return fileFullPath.Replace(Path.GetDirectoryName(path), basePath).ToLower();
        }

        private static string GetBaseDirectoryName(string path)
        {
            var applicationName = Path.GetFileName(path);
            return ApplicationToRelativePathDict.GetValueOrDefault(applicationName) 
                   ?? throw new ArgumentException("unexpected application type", path);
        }
    }
}
