/*
 * Probes each biometric reader's web interface over HTTP to find readers whose Web Admin page
 * answers. GenerateResults reads each reader's name and its stored integer address, and turns the
 * address into a dotted string. It then starts one isWebPageUp request per reader before awaiting
 * any of them. Each request records its outcome on the MorphoReader object it was given. A reader
 * counts as enabled only when its GET returns a success status.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    [Base.TestID("4EA5F4DC-4270-467D-BFD9-0F766DF5DC82")]
    internal class MorphoWebAdminEnabledTest : Base.Test
    {
        public MorphoWebAdminEnabledTest(Base.ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for Morpho Readers that have Web Admin enabled. If any such Readers are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High};
        }

        protected override Task<TestResult> DoTestAsync()
        {
            // Only live readers homed on this server are probed.
            return DatabaseHelper.ExecuteQueryAndProcess(@"SELECT Name, br.IpAddress FROM FTItem ft, BiometricReader br 
                                                WHERE ft.ID = br.FTItemID AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0", GenerateResults);
        }

        /// <summary>
        /// The query's HasRows gate means an empty result skips probing entirely and yields
        /// severity None with a count of 0.
        /// </summary>
        private async Task<TestResult> GenerateResults(SqlDataReader morphoDataReader)
        {
            int flaggedItemCount = 0;
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            List<MorphoReader> morphoReaders = new List<MorphoReader>();
            List<string> morphoReadersWithWebPage = new List<string>();
            if (morphoDataReader.HasRows)
            {
                while (await morphoDataReader.ReadAsync())
                {
                    string name = (string)morphoDataReader[0];
                    byte[] bytes_IP = BitConverter.GetBytes((int)morphoDataReader[1]);
                    string address = bytes_IP[0].ToString()
                        + "." + bytes_IP[1].ToString()
                        + "." + bytes_IP[2].ToString()
                        + "." + bytes_IP[3].ToString();
                    morphoReaders.Add(new MorphoReader(name, address));
                }

                // get all the tasks for checking the readers
                var tasks = new List<Task<MorphoReader>>();
                foreach (MorphoReader reader in morphoReaders)
                {
                    tasks.Add(isWebPageUp(reader));
                }

                // Analyse the results as they come in
                foreach (Task<MorphoReader> task in tasks)
                {
                    MorphoReader reader = await task;
                    if (reader.webAdminEnabled == true)
                    {
                        morphoReadersWithWebPage.Add(reader.name);
                    }
                }
            }

            // If Morpho readers have web admin enabled report the test.            
            if (morphoReadersWithWebPage.Count != 0)
            {
                details.Add("Morpho Readers with Web Admin Enabled", morphoReadersWithWebPage);
                severity = Severity.High;
                recommendations.Add("Disable Web Admin against Morpho readers.");
                flaggedItemCount = morphoReadersWithWebPage.Count;
            }
            // The summary count is always added, even when it is 0.
            summary.Add("Number of Morpho Readers with Web Admin Enabled", morphoReadersWithWebPage.Count);

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        // Asynchronous function testing whether a web page is enabled on a morpho reader.
        private async Task<MorphoReader> isWebPageUp(MorphoReader reader)
        {
            try
            {
                string url = "http://"+reader.IP;
                HttpClient client = new HttpClient();
                // Each reader gets its own client, and a reader that does not respond within 10
                // seconds throws and is treated as disabled.
                client.Timeout = TimeSpan.FromSeconds(10);
                var response = await client.GetAsync(url);
                reader.webAdminEnabled = response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                reader.webAdminEnabled = false;
            }
            return reader;
        }

        /// <summary>
        /// A mutable holder that GenerateResults creates and that isWebPageUp fills in with the
        /// probe outcome.
        /// </summary>
        private class MorphoReader
        {
            public MorphoReader(string _name, string _IP)
            {
                name = _name;
                IP = _IP;
            }
            public string IP { get; set; }
            public string name { get; set; }
            public bool webAdminEnabled { get; set; }
        }
    }
}
