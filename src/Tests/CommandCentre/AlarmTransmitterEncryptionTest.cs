/*
 * Reports IP alarm transmitters that have encryption switched off, raising Medium severity if any
 * exist. DoTestAsync hands a single query to DatabaseHelper.ExecuteQueryAndProcess, and
 * GenerateResults reads the returned rows into AlarmTransmitter items and builds the whole
 * TestResult from them. Each item also records whether an encryption key is stored even though
 * encryption is off.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
    [TestID("79120F61-3128-4818-8605-046FF373A1B4")]
    internal class AlarmTransmitterEncryptionTest : Test
    {
        public AlarmTransmitterEncryptionTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory() => Category.ExtendedUnknown;

        protected override string GetDescription() =>
            "Checks for IP Alarm Transmitters which are using unencrypted communications. " +
            "If any such Transmitters are found, the test is flagged with Medium Severity.";

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() =>
            new List<Severity>
            {
                Severity.None,
                Severity.Medium
            };

        protected override Task<TestResult> DoTestAsync() =>
            DatabaseHelper.ExecuteQueryAndProcess<TestResult>(@"SELECT ft.ID, ft.Name, al.EncryptionKey FROM AlarmTransmitter al
INNER JOIN FTItem ft on ft.ID = al.FTItemID
WHERE al.Encrypt = 0 AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0
ORDER BY ft.Name", GenerateResults, true);

        private async Task<TestResult> GenerateResults(SqlDataReader transmitterDataReader)
        {
            // Safe defaults.
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            var unencryptedTransmitters = new List<AlarmTransmitter>();
            // Severity and the recommendation depend on whether the query returned any rows at
            // all, not on what the loop reads.
            if (transmitterDataReader.HasRows)
            {
                // Since there is at least one non-encrypted transmitter, assign elevated severity.
                severity = Severity.Medium;

                while (await transmitterDataReader.ReadAsync())
                {
                    // NOTE: Order of columns must match query request order.
                    var transmitterId = (int)transmitterDataReader[0];
                    var transmitterName = (string)transmitterDataReader[1];
                    // A stored key gives true and a NULL key column gives false; the key itself is
                    // never copied into the result.
                    var hasEncryptionKey = !transmitterDataReader.IsDBNull(2);

                    unencryptedTransmitters.Add(new AlarmTransmitter(transmitterId, transmitterName, hasEncryptionKey));
                }

                recommendations.Add("Enable Encryption on all IP Alarm Transmitters.");
            }

            // Summary:
            summary.Add("Number of IP Alarm Transmitters using unencrypted communications", unencryptedTransmitters.Count);

            // Details:
            details.Add("IP Alarm Transmitters using unencrypted communications", unencryptedTransmitters);

            // The flagged count equals the number of rows read. The summary and details are added
            // even when nothing is found, giving 0 and an empty list.
            return new TestResult(unencryptedTransmitters.Count, severity, recommendations, summary, details);
        }

        private class AlarmTransmitter : Item
        {
            /// <summary>
            /// Renames the property in the JSON output to the spaced label.
            /// </summary>
            [JsonProperty(PropertyName = "Has Encryption Key")]
            public bool HasEncryptionKey { get; }

            public AlarmTransmitter(int id, string name, bool hasEncryptionKey) : base(id, name)
            {
                HasEncryptionKey = hasEncryptionKey;
            }
        }
    }
}
