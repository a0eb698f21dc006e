/*
 * Holds one health check run (settings, test results, failed tests and the device tree) and turns
 * it into a signed JSON file and back. ToJson serializes the object with indentation, hashes that
 * text with SHA-512 plus a fixed suffix, and wraps both as content and signature. LoadFromFile
 * recomputes the hash over the reindented content and throws CryptographicException on a mismatch
 * before deserializing. The loaded object also keeps the file text with Details and device names
 * removed and its signature recomputed.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    public class ResultsOutput
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Used for the first serialization and for the re-parse in ToJson, so dates are written
        /// and read the same way on each pass.
        /// </summary>
        [JsonIgnore]
        private static readonly JsonSerializerSettings DateTimeZoneHandlingJsonSetting = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateParseHandling = DateParseHandling.DateTimeOffset,
            DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
        };


        /// <summary>
        /// Filled at construction, so it records the settings current when the object is created.
        /// </summary>
        public Settings Settings { get; } = Settings.GetSettings();

        public IList<TestResult> TestResults { get; set; } = new List<TestResult>();

        public IList<TestInfo> FailedTests { get; set; } = new List<TestInfo>();

        [JsonIgnore]
        public IList<TestInfo> NotRunTests { get; set; } = new List<TestInfo>();

        public string DeviceTreeGenerationTime { get; set; }

        /// <summary>
        /// Contains information on the devices and their locations within the CC site
        /// </summary>
        public IReadOnlyList<Device> DeviceTree { get; set; }

        /// <summary>
        /// This property is serialized with the rest, which is why ToJson empties it first.
        /// </summary>
        public string LoadedRawJson { get; set; } = "";

        [JsonIgnore]
        public EncryptedRecoveryCode RecoveryCode { get; set; }

        [JsonIgnore]
        public bool HasBeenLoadedFromFile { get; private set; } = false;

        /// <summary>
        /// Sets the flag on every test result and on every device at any depth; TestResult writes
        /// Details only when it is true. Call this before ToJson. A null DeviceTree yields nothing
        /// from Flatten, so it is skipped.
        /// </summary>
        public void SetFullSerializingMode(bool value)
        {
            foreach(var testResult in TestResults)
            {
                testResult.FullSerializingMode = value;
            }
            foreach(var device in DeviceTreeExtensions.Flatten(DeviceTree, device => device.ChildDevices))
            {
                device.FullSerializingMode = value;
            }
        }

        /// <summary>
        /// Property names of the file layout; ContentKey and SignatureKey form the outer wrapper
        /// that ToJson writes and LoadFromFile reads.
        /// </summary>
        public const string SettingsKey = "Settings";
        public const string CommandCentreVersionKey = "CommandCentreVersion";
        public const string SigningCertificateKey = "signingCertificate";
        public const string ContentKey = "content";
        public const string SHCVersionKey = "SHCVersion";
        public const string SignatureKey = "signature";
        public const string SiteSerialNumberKey = "SiteSerialNumber";

        public const string TestResultsKey = "TestResults";
        public const string DetailsKey = "Details";
        public const string NameKey = "Name";
        public const string DeviceTreeKey = "DeviceTree";
        public const int EncryptionChangedVersion = 800;
        public const string SHCUploadVersionKey = "SHCUploadVersion";

        /// <summary>
        /// Results of the below method should always be used when serializing an object of this type
        /// </summary>
        /// <returns></returns>
        public async Task<string> ToJson(bool formatting = true)
        {
            // Cleared so the output does not embed the text of a previously loaded file.
            LoadedRawJson = "";
            var formattingSetting = formatting ? Formatting.Indented : Formatting.None;
            // The signature covers the indented content, as LoadFromFile reads it back, whatever
            // the file's own formatting.
            var unsignedContentJson = JsonConvert.SerializeObject(this, Formatting.Indented, DateTimeZoneHandlingJsonSetting);

            // Hashed before wrapping, so the signature covers only the content object.
            var signature = CalcOldSignature(unsignedContentJson);

            // Parsing back to a token makes content a nested JSON object rather than an escaped
            // string.
            var content = JsonConvert.DeserializeObject(unsignedContentJson, DateTimeZoneHandlingJsonSetting); // Makes content property JSON serialized correctly.
            var signedContentJson = JsonConvert.SerializeObject(new JObject(
                new JProperty(ResultsOutput.ContentKey, content),
                new JProperty(ResultsOutput.SignatureKey, signature)
                ), formattingSetting, DateTimeZoneHandlingJsonSetting);

            return signedContentJson;
        }

        public static ResultsOutput LoadFromFile(string file)
        {
            logger.Info("Loading From File...");
            JObject jsonObject;
            using (var jsonFile = new JsonTextReader(new StringReader(File.ReadAllText(file))))
            {
                // Dates stay as raw strings, so re-emitting the content reproduces the file's date
                // text and the hash can match.
                jsonFile.DateParseHandling = DateParseHandling.None;
                jsonObject = JObject.Load(jsonFile);
            }

            // Reindented here so the text matches the indented form that ToJson hashed.
            string contentString = jsonObject[ContentKey].ToString(Formatting.Indented);
            string signatureString = jsonObject[SignatureKey].ToObject<string>();
            // Throws before deserializing, so a file whose hash does not match never yields an
            // object.
            ValidateOldSignature(contentString, signatureString);

            var results = JsonConvert.DeserializeObject<ResultsOutput>(contentString);

            results.HasBeenLoadedFromFile = true;
            // Runs after deserialization because it mutates jsonObject; the returned object itself
            // still has its Details and names.
            results.LoadedRawJson = RemoveDetailsNodesAndDeviceNames(jsonObject);
            return results;
        }
        /// <summary>
        /// Deletes the Details property of each test result and every Name property at any depth of
        /// DeviceTree, mutating sourceJson. The walk pushes each token's children (an object's
        /// properties, a property's value, an array's elements), so nested child device arrays are
        /// reached.
        /// </summary>
        public static string RemoveDetailsNodesAndDeviceNames(JObject sourceJson)
        {
            bool modified = false;

            // Remove 'Details' nodes from all test results (necessary to allow lite<->full file conversion)
            foreach (var result in sourceJson[ContentKey][TestResultsKey].Children())
                if (result.SelectToken(DetailsKey) is not null)
                {
                    result[DetailsKey].Parent.Remove();
                    modified = true;
                }

            // Remove device names from DeviceTree (necessary to allow lite<->full file conversion)
            var stack = new Stack<JToken>(sourceJson[ContentKey][DeviceTreeKey]);
            while (stack.Count > 0)
            {
                var currentNode = stack.Pop();
                if (currentNode.SelectToken(NameKey) is not null)
                {
                    currentNode[NameKey].Parent.Remove();
                    modified = true;
                }
                foreach (JToken childNode in currentNode)
                    stack.Push(childNode);
            }

            // If we modified this JSON, we should also recalculate the signature
            if (modified)
            {
                // JToken.ToString() indents by default, matching the indented text that
                // LoadFromFile hashes.
                var signature = CalcOldSignature(sourceJson[ContentKey].ToString());
                sourceJson[SignatureKey] = signature;
                return sourceJson.ToString(Formatting.Indented);
            }
            // Otherwise, return the original source
            else
            {
                return sourceJson.ToString();
            }
        }

        public static void ValidateOldSignature(string jsonContent, string signatureValue)
        {
            logger.Info("Validating Old Signature");
            string expectedSig = CalcOldSignature(jsonContent);
            // Compares ordinally and case-sensitively against the uppercase hex string that
            // CalcOldSignature returns.
            if (!expectedSig.Equals(signatureValue))
            {
                throw new CryptographicException("Failed to verify the signature of this JSON results from file.");
            }
        }

        /// <summary>
        /// Computes SHA-512 over the UTF-8 bytes of the content followed by a fixed suffix and
        /// returns 128 uppercase hex characters. Any change in whitespace or property order changes
        /// the result.
        /// </summary>
        private static string CalcOldSignature(string jsonContent)
        {
            byte[] bHash;
            using (var hasher = SHA512.Create())
            {
                var signingStringPlain = jsonContent + "PaddingForResultOutputSha512";
                var signingString = Encoding.UTF8.GetBytes(signingStringPlain);
                bHash = hasher.ComputeHash(signingString);
            }

            return System.Convert.ToHexString(bHash);
        }
    }
}
