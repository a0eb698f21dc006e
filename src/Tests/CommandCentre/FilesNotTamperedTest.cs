/*
 * Checks that the executable files under one or more install directories either match a signed
 * list of SHA-256 hashes or carry a valid signature from an accepted publisher, and reports the
 * rest. A subclass fills InstallationPaths and HashFilePath in InitialiseTestRun, which
 * DoTestAsync calls first. DoTestAsync then loads the JSON hash list and, in parallel, verifies
 * its RSA signature against each directory's signer file. Directories that pass are scanned
 * concurrently by ProcessFilesInDir, and all tasks share one failure queue and the
 * m_current/m_total progress counters. ProcessFailedFiles turns the queued FailedFile records into
 * a TestResult of None, Info or Critical severity.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using NLog;
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
    /// <summary>
    /// Subclasses supply the install paths, the hash-list path and the mapping from a file to its
    /// key in the hash list; loading, verification and reporting all run here.
    /// </summary>
    internal abstract class FilesNotTamperedTest : Test
    {
        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Path is the directory tree that is scanned; SignerPath is a signed file whose
        /// certificate must verify the hash list, and it is also the base passed to
        /// GetRelativePathFor for files under Path.
        /// </summary>
        protected class InstallPathAndSignerFile
        {
            public string Path { get; set; }
            public string SignerPath { get; set; }
        }

        protected FilesNotTamperedTest(ITestParams testParams) : base(testParams)
        {
        }

        public override string GetTestName()
        {
            return "Files Not Tampered Test";
        }

        protected override Category GetCategory()
        {
            return Category.ServerSettings;
        }

        protected override string GetDescription()
        {
            return "Checks if all files included in the install path are genuine and have not been tampered with. " +
                   "If any tampered files or files with invalid signatures are found, the test is flagged with Critical Severity. " +
                   "If any files are found that are neither from the Command Centre install media nor signed by Zalmelin or Microsoft, the test is flagged as Info Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.Info, Severity.Critical };
        }

        protected abstract void InitialiseTestRun();

        /// <summary>
        /// Shape of the JSON hash list: a signature over the other two members, a map from relative
        /// file key to expected SHA-256 hash, and a set of keys for files that are expected to
        /// carry an accepted signature.
        /// </summary>
        protected class InstalledThirdPartyFiles
        {
            [JsonProperty(PropertyName = "signature")]
            public byte[] Signature;
            [JsonProperty(PropertyName = "filesHash")]
            public Dictionary<string, byte[]> FilesHash = new Dictionary<string, byte[]>();

            [JsonProperty(PropertyName = "signedFiles")]
            public HashSet<string> SignedFiles = new HashSet<string>();
        }
        /// <summary>
        /// Equality and hash code use FullPath alone, so two records for the same path compare
        /// equal whatever their severity or signer, and two null paths are equal too.
        /// </summary>
        protected class FailedFile
        {
            public override bool Equals(object obj)
            {
                if (obj is FailedFile other)
                {
                    if (other.FullPath == null && FullPath == null)
                        return true;
                    return other.FullPath == FullPath;
                }

                return false;
            }

            public override int GetHashCode()
            {
                return FullPath == null ? 0 : FullPath.GetHashCode();
            }

            [JsonProperty(Order = 0)]
            public Severity Severity { get; }
            [JsonProperty(Order = 1)]
            public string FullPath { get; }
            [JsonProperty(Order = 2)]
            public byte[] Hash;
            [JsonProperty(Order = 3)]
            public string Signer { get; }

            [JsonProperty(Order = 4)]
            public bool IsKnownFile { get; }

            [JsonProperty(Order = 5)]
            public bool IsValidSignature { get; }

            public FailedFile(string fullPath, bool isKnown, string signer, bool isValidSignature, byte[] hash)
            {
                FullPath = fullPath;
                IsKnownFile = isKnown;
                Signer = signer;
                IsValidSignature = isValidSignature;
                Hash = hash;

                // A file named in the hash list is Critical whatever else is true, as is a signed
                // file whose signature fails. For example, an unknown unsigned DLL has an empty
                // Signer and isValidSignature false, so neither test holds and it is Info. An
                // unknown file with a valid signature from an unaccepted publisher is also Info.
                if (IsKnownFile || (!IsValidSignature && !string.IsNullOrEmpty(Signer)))
                {
                    Severity = Severity.Critical;
                }
                else
                {
                    Severity = Severity.Info;
                }
            }
        }

        /// <summary>
        /// The subject names that a signer file's certificate must carry.
        /// </summary>
        private static readonly string[] ZalmelinSigners =
        {
            "C=NZ, L=Hamilton, O=Zalmelin Group Ltd, CN=Zalmelin Group Ltd",
            "C=NZ, S=Waikato, L=Hamilton, O=Zalmelin Group Limited, CN=Zalmelin Group Limited"
        };

        /// <summary>
        /// Filled by InitialiseTestRun; each entry is verified and scanned independently of the
        /// others.
        /// </summary>
        protected List<InstallPathAndSignerFile> InstallationPaths { get; } = new List<InstallPathAndSignerFile>();
        /// <summary>
        /// Set by DoTestAsync from HashFilePath and then read by every scanning task.
        /// </summary>
        protected InstalledThirdPartyFiles ThirdPartyFiles { get; set; }
        protected string HashFilePath { get; set; }

        protected override async Task<TestResult> DoTestAsync()
        {
            // Must run first, because the path list and HashFilePath used below come from it.
            InitialiseTestRun();

            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            ConcurrentQueue<FailedFile> failedFiles = new ConcurrentQueue<FailedFile>();
            ConcurrentDictionary<string, IEnumerable<string>> scanFiles = new ConcurrentDictionary<string, IEnumerable<string>>();

            try
            {
                ThirdPartyFiles = JsonConvert.DeserializeObject<InstalledThirdPartyFiles>(File.ReadAllText(this.HashFilePath));
            }
            catch (Exception pluginHashFileReadException)
            {
                logger.Error(pluginHashFileReadException);
                // An unreadable or unparsable hash list is recorded as a known file, which makes
                // it Critical, and no directory is scanned.
                failedFiles.Enqueue(new FailedFile(this.HashFilePath, true, null, false, null));
                return ProcessFailedFiles(ref severity, recommendations, summary, details, failedFiles);
            }

            // The signed bytes are the UTF-8 JSON of FilesHash, followed by the JSON of
            // SignedFiles only when that set is non-empty. The signature in the file verifies only
            // if it was made over exactly this serialisation, with byte arrays written as Base64
            // strings and entries in the same order.
            string pluginFilesSignBlob = JsonConvert.SerializeObject(ThirdPartyFiles.FilesHash);
            if (ThirdPartyFiles.SignedFiles != null && ThirdPartyFiles.SignedFiles.Count > 0)
            {
                pluginFilesSignBlob += JsonConvert.SerializeObject(ThirdPartyFiles.SignedFiles);
            }

            byte[] bytesToBeSigned = Encoding.UTF8.GetBytes(pluginFilesSignBlob);

            // Each install path is trusted only if its signer file carries a valid Zalmelin
            // signature and the list's signature verifies against the public key of that file's
            // certificate. A failed check skips the whole directory and records the hash list
            // itself as a Critical failure.
            Parallel.ForEach(this.InstallationPaths, (applicationPath) =>
            {
                bool pluginSignValidationResult = false;
                try
                {
                    var signer = GetSigner(applicationPath.SignerPath, out bool isValidSigner);
                    // The signer file must pass WinVerifyTrust and its subject must be one of
                    // ZalmelinSigners. Only then is its certificate's RSA public key used to check
                    // the list signature, with SHA-256 and PKCS#1 v1.5 padding. Any exception
                    // leaves the result false.
                    if (isValidSigner && ZalmelinSigners.Contains(signer))
                    {
                        RSA rsa = new X509Certificate2(X509Certificate.CreateFromSignedFile(applicationPath.SignerPath)).GetRSAPublicKey();
                        pluginSignValidationResult = rsa.VerifyData(bytesToBeSigned, ThirdPartyFiles.Signature, HashAlgorithmName.SHA256,
                            RSASignaturePadding.Pkcs1);
                    }
                }
                catch(Exception e)
                {
                    logger.Error(e);
                }

                if (pluginSignValidationResult)
                {
                    // The entry is a lazy query over the whole tree, limited to PE extensions and
                    // minus the excluded installers. TryAdd keeps one entry per signer path, so a
                    // second install path with the same signer path is not scanned.
                    scanFiles.TryAdd(applicationPath.SignerPath,Directory.EnumerateFiles(applicationPath.Path, "*.*", SearchOption.AllDirectories).Where(s => IsPEFile(s) && !IsExcludedFile(s)));
                }
                else
                {
                    // Each install path that fails verification adds one more Critical record for
                    // the hash list, carrying that path's signer file as Signer.
                    failedFiles.Enqueue(new FailedFile(HashFilePath, true, applicationPath.SignerPath, false, null));
                }
            });

            // Counting enumerates every directory listing once here, and ProcessFilesInDir
            // enumerates each one again when it scans.
            m_total = scanFiles.Sum(kvp => kvp.Value.Count());
            m_current = 0;
            await Task.WhenAll(scanFiles.Select(kvp => Task.Run(async () =>
            {
                await ProcessFilesInDir(kvp.Key, kvp.Value, failedFiles);
            })));

            return ProcessFailedFiles(ref severity, recommendations, summary, details, failedFiles);
        }

        private async Task ProcessFilesInDir(string path, IEnumerable<string> files, ConcurrentQueue<FailedFile> failedFiles)
        {
            try
            {
                foreach (string file in files)
                {
                    // m_current is shared by all the directory tasks, so it is raised atomically.
                    Interlocked.Increment(ref m_current);

                    bool isKnownFile = false;
                    var signer = GetSigner(file, out bool isValidSignature);
                    // Files with a valid signature whose subject is one of ZalmelinSigners or one
                    // of the two publisher subjects below are accepted without hashing and without
                    // a progress update. Every other file goes on to the hash-list checks.
                    if (!isValidSignature || (!ZalmelinSigners.Contains(signer) &&
                         signer != "C=US, S=Washington, L=Redmond, O=Microsoft Corporation, CN=Microsoft Corporation" &&
                         signer != "C=US, S=Washington, L=Redmond, O=Microsoft Corporation, OU=MOPR, CN=Microsoft Corporation"))
                    {
                        // A file that can't be read keeps a null hash and is reported below, and
                        // the scan goes on with the next file.
                        byte[] hash = null;
                        try
                        {
                            using (FileStream stream = File.OpenRead(file))
                            using (SHA256 sha = SHA256.Create())
                            {
                                hash = sha.ComputeHash(stream);
                            }
                        }
                        catch (Exception fileReadException)
                        {
                            logger.Error(fileReadException);
                        }

                        // path is the signer file path that the directory was keyed by, not the
                        // scanned directory itself.
                        var key = GetRelativePathFor(path, file);
                        if (ThirdPartyFiles.FilesHash.TryGetValue(key, out byte[] expectedHash))
                        {
                            isKnownFile = true;
                            // A file whose hash matches the list is genuine and is not recorded. A
                            // mismatch or a null hash falls through as a known file and so becomes
                            // Critical.
                            if (hash != null && hash.SequenceEqual(expectedHash))
                            {
                                // Integer percentage: with m_current 3 and m_total 12 this reports
                                // "(25%)".
                                await UpdateProgress($"({m_current * 100 / m_total}%)");
                                continue;
                            }   
                        }

                        // A key listed among the signed files is known even without a hash entry.
                        // Reaching this point means its signature failed or its signer is not
                        // accepted, so it is recorded as Critical.
                        if (ThirdPartyFiles.SignedFiles != null && ThirdPartyFiles.SignedFiles.Contains(key))
                        {
                            isKnownFile = true;
                        }

                        failedFiles.Enqueue(new FailedFile(file, isKnownFile, signer, isValidSignature, hash));
                        await UpdateProgress($"({m_current * 100 / m_total}%)");
                    }
                }
            }
            catch (Exception directoryScanException)
            {
                logger.Error(directoryScanException);
            }
        }
        protected abstract string GetRelativePathFor(string path, string fileFullPath);

        private static bool IsPEFile(string fileName)
        {
            // Lower-cased, so ".DLL" and ".dll" both count.
            var ext = Path.GetExtension(fileName).ToLower();
            return ext == ".dll" || ext == ".exe" || ext == ".ocx" || ext == ".rll";
        }

        private static bool IsExcludedFile(string fullfileName)
        {
            string[] exludeFilenames = {
                "ClickOnceCommandCentreSetup.exe",
                "ClickOnceConfigClientSetup.exe",
                "ClickOnceVisitorManagementSetup.exe",
                "ClickOnceVMKioskSetup.exe"
                };

            // File names are compared without regard to case, and only the name is compared, not
            // the directory.
            var filename = Path.GetFileName(fullfileName).ToLower();
            return exludeFilenames.Any(s => s.ToLower() == filename);
        }

        /// <summary>
        /// Returns the certificate subject of an embedded signature as a single-line distinguished
        /// name, or an empty string when no certificate can be read. isValidSignature is true only
        /// when WinVerifyTrust returns 0. A null path throws ArgumentNullException before any
        /// unmanaged memory is allocated.
        /// </summary>
        protected static string GetSigner(string filePath, out bool isValidSignature)
        {
            isValidSignature = false;

            WINTRUST_FILE_INFO info = new WINTRUST_FILE_INFO()
            {
                cbStruct = Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)),
                pcwszFilePath = filePath ?? throw new ArgumentNullException(nameof(filePath))
            };

            // The check runs with no UI and no revocation checks, on a file described by the
            // unmanaged block that pFile points to.
            WINTRUST_DATA wvtdata = new WINTRUST_DATA()
            {
                cbStruct = Marshal.SizeOf(typeof(WINTRUST_DATA)),
                dwUIChoice = WTD_UI_NONE,
                dwUnionChoice = WTD_CHOICE_FILE,
                fdwRevocationChecks = WTD_REVOKE_NONE,
                pFile = Marshal.AllocHGlobal(info.cbStruct)
            };

            // The file info and its path string must live in unmanaged memory for the call; both
            // are freed in the finally block whatever the result.
            Marshal.StructureToPtr(info, wvtdata.pFile, false);

            try
            {
                var hr = WinVerifyTrust(INVALID_HANDLE_VALUE, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref wvtdata);
                if (hr == 0)
                    isValidSignature = true;
            }
            finally
            {
                Marshal.DestroyStructure<WINTRUST_FILE_INFO>(wvtdata.pFile);
                Marshal.FreeHGlobal(wvtdata.pFile);
            }

            X509Certificate cert = null;
            try
            {
                cert = X509Certificate.CreateFromSignedFile(filePath);
            }
            catch (Exception)
            {
                //No exception handling needed as the CreateFromSignedFile will throw an exception if the file has no signature.
            }

            // A file with no embedded certificate gives an empty signer, which FailedFile treats
            // as unsigned.
            if (cert == null)
                return string.Empty;

            var x509 = new X509Certificate2(cert);

            return x509.SubjectName.Format(false);
        }
        /// <summary>
        /// Field order and types mirror the native structure that WinVerifyTrust reads, so changing
        /// them breaks marshalling.
        /// </summary>
        private struct WINTRUST_FILE_INFO
        {
            public int cbStruct;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pcwszFilePath;

            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        private struct WINTRUST_DATA
        {
            public int cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public int dwUIChoice;
            public int fdwRevocationChecks;
            public int dwUnionChoice;
            public IntPtr pFile;
            public int dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public int dwProvFlags;
            public int dwUIContext;
            public IntPtr pSignatureSettings;
        }
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
        private const int WTD_UI_NONE = 2;
        private const int WTD_REVOKE_NONE = 0x00000000;
        private const int WTD_CHOICE_FILE = 1;

        /// <summary>
        /// Returns 0 when the file's signature verifies under the given action; any other value is
        /// treated as invalid.
        /// </summary>
        [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust([In] IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] [In] Guid pgActionID, [In, Out] ref WINTRUST_DATA pWVTData);

        /// <summary>
        /// Also used for the early return when the hash list cannot be loaded. The failure count is
        /// recorded in the summary even when it is zero.
        /// </summary>
        protected static TestResult ProcessFailedFiles(ref Severity severity, ICollection<string> recommendations, IDictionary<string, object> summary, IDictionary<string, object> details,
            IEnumerable<FailedFile> failedFiles)
        {
            var failed = failedFiles.Count();
            if (failedFiles.Any())
            {
                severity = Severity.Info;
                // Info is the floor once anything failed, and a single Critical record raises the
                // whole result to Critical.
                if (failedFiles.Any(f => f.Severity == Severity.Critical)) severity = Severity.Critical;

                if(severity == Severity.Critical)
                {
                    recommendations.Add("Ensure your Command Centre install is from a genuine source.");
                }
                else
                {
                    recommendations.Add("Additional files were found that are not part of this Command Centre installation. Check the SHC release notes for further details.");
                }
                // Records are listed by descending Severity value and then by signer. The full
                // queue is listed, so repeated records for the hash list each appear.
                details.Add("Failed or extra files", failedFiles.OrderByDescending(f=>f.Severity).ThenBy(f => f.Signer));
            }

            summary.Add("Number of failed or extra files", failed);

            return new TestResult(failed, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Progress counters shared across the scanning tasks; they are reset on each run before
        /// scanning starts.
        /// </summary>
        private int m_current;
        private int m_total;
    }
}
