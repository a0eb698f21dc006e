/*
 * Points the shared file-tamper check at the Command Centre server installation read from the
 * registry. CCNTSad.exe under Bin is the signer file, and InstalledThirdPartyFiles.json in the
 * install folder is the hash list.
 */
using System.IO;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
	/// <summary>
	/// Checks if the 3rd party COTS files are not tampered with.
	/// </summary>
	[TestID("A91B0079-768D-48D8-A5C8-005E7F5D2814")]
	internal class ServerFilesNotTamperedTest : FilesNotTamperedTest
	{
		public ServerFilesNotTamperedTest(ITestParams testParams) : base(testParams)
		{
		}

		public override TestRunnability GetRunnability()
		{
			var runnability = base.GetRunnability();
			// A base result other than Runnable is passed through unchanged. A runnable test on a
			// release below 840 becomes VersionNotSupported.
			if (runnability != TestRunnability.Runnable || TestParams.Version.Release >= 840)
			{
				return runnability;
			}

			return TestRunnability.VersionNotSupported;
		}

		protected override void InitialiseTestRun()
		{
			var installPath = (string) RegistryHelper.GetCommandCentreRegistryValue("Install Path");

			var signerPath = Path.GetFullPath(installPath + @"\Bin\CCNTSad.exe");
			InstallationPaths.Add(new InstallPathAndSignerFile() { Path = installPath, SignerPath = signerPath});

			HashFilePath = Path.Combine(installPath, "InstalledThirdPartyFiles.json");
		}

		/// <summary>
		/// Removes the grandparent directory of path from the file path. For path C:\P\Q\R, file
		/// C:\P\Q\R\f.dll becomes \Q\R\f.dll, then q\r\f.dll after trimming and lowercasing.
		/// </summary>
		protected override string GetRelativePathFor(string path, string fileFullPath)
		{
			// Get relative path from fileFullPath
			return fileFullPath.Replace(Path.GetDirectoryName(Path.GetDirectoryName(path)), "").Trim('\\').ToLower();
		}
	}
}
