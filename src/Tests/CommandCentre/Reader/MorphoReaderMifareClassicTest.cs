/*
 * Reports Morpho biometric readers that accept MIFARE Classic cards, and skips the test on
 * releases below 840. DoTestAsync first reads the site-wide card technology value, then hands the
 * reader query's rows, an empty list and the site flag to ProcessMorphoReaders. That method fills
 * the list and decides, for each reader, whether the site setting or the reader's own setting
 * applies. Finger-only readers are never flagged. It then builds a TestResult with High severity
 * when any reader is flagged.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    [Base.TestID("D0986358-F70A-45EA-B3D9-C76350E3182F")]
    internal class MorphoReaderMifareClassicTest : Base.Test
    {
        public MorphoReaderMifareClassicTest(Base.ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        public override Base.TestRunnability GetRunnability()
        {
            var ret = base.GetRunnability();
            // Only a Runnable result from the base is downgraded, and any other status is returned
            // unchanged. For example, release 830 gives VersionNotSupported, while release 840
            // stays Runnable.
            if ((ret == Base.TestRunnability.Runnable) && (TestParams.Version.Release < 840))
                ret = Base.TestRunnability.VersionNotSupported;

            return ret;
        }

        public override string GetTestName()
        {
            return "Morpho Reader MIFARE Classic Test";
        }

        protected override string GetDescription()
        {
            return "Checks for Morpho Readers that have enabled the use of MIFARE Classic card technology. If any are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        /// <summary>
        /// The three flags are JsonIgnore, so a reader listed in the result details serialises only
        /// the fields of the base Item.
        /// </summary>
        private class MorphoReaderItem : Item
        {
            [JsonIgnore]
            public bool IsFingerOnlyMode { get; }

            [JsonIgnore]
            public bool CardTechEnforcementUseSiteDefault { get; }

            [JsonIgnore]
            public bool IsMifareClassicEnabled { get; }

            public MorphoReaderItem(int id, string name, bool isFingerOnlyMode, bool cardTechEnforcementUseSiteDefault, bool isMifareClassicEnabled) : base(id, name)
            {
                IsFingerOnlyMode = isFingerOnlyMode;
                CardTechEnforcementUseSiteDefault = cardTechEnforcementUseSiteDefault;
                IsMifareClassicEnabled = isMifareClassicEnabled;
            }
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // This list is empty here and is filled by ProcessMorphoReaders through the query
            // callback below.
            var morphoReaders = new List<MorphoReaderItem>();

            int siteCardTech = (int)await DatabaseHelper.ExecuteScalar(@"SELECT CardTechEnforcement FROM SingleValues");
            // Bit value 2 marks MIFARE Classic as enabled. For example, a value of 3 gives 3 & 2 =
            // 2 (enabled), and a value of 1 gives 0 (disabled).
            bool isSiteMifareClassicEnabled = (siteCardTech & 2) == 2;

            // The column order in this SELECT must match the indexes 0 to 4 that
            // ProcessMorphoReaders reads. The query keeps only undeleted readers of type 102 on
            // home server 0.
            return await DatabaseHelper.ExecuteQueryAndProcess(@"
SELECT 
        ft.ID, ft.Name, br.AuthenticationMode, br.CardTechEnforcementUseSiteDefault, br.CardTechEnforcement
FROM 
    FTItem ft
    INNER JOIN BiometricReader br ON br.FTItemID = ft.ID
WHERE 
    ft.TypeID = 102 --ftitMorphoReader
    AND ft.DeletionTime IS NULL 
    AND ft.HomeServerID = 0
ORDER BY 
    ft.Name", async (SqlDataReader reader) =>
            {
                return await this.ProcessMorphoReaders(reader, morphoReaders, isSiteMifareClassicEnabled);
            });
        }

        private async Task<TestResult> ProcessMorphoReaders(SqlDataReader morphoReadersReader, List<MorphoReaderItem> morphoReaders, bool isSiteMifareClassicEnabled)
        {
            int flaggedItemCount = 0;
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            var morphoReadersWithClassicEnabled = new List<MorphoReaderItem>();

            if (morphoReadersReader.HasRows)
            {

                while (await morphoReadersReader.ReadAsync())
                {
                    int id = (int)morphoReadersReader[0];
                    string name = (string)morphoReadersReader[1];
                    // An AuthenticationMode of 0 counts as finger-only, and any other value means
                    // cards can be presented.
                    bool isFingerOnlyMode = ((int)morphoReadersReader[2]) == 0;
                    bool cardTechEnforcementUseSiteDefault = (bool)morphoReadersReader[3];
                    // Uses the same bit-2 mask as the site value. The reader's own bit only
                    // matters when it does not follow the site default.
                    bool isMifareClassicEnabled = ((int)morphoReadersReader[4] & 2) == 2;

                    morphoReaders.Add(new MorphoReaderItem(id, name, isFingerOnlyMode, cardTechEnforcementUseSiteDefault, isMifareClassicEnabled));
                }
            }

            // Readers that follow the site default take on the site's setting, so they are flagged
            // only when the site enables Classic, whatever their own bit says.
            if (isSiteMifareClassicEnabled)
            {
                morphoReadersWithClassicEnabled.AddRange(morphoReaders.Where(r => r.CardTechEnforcementUseSiteDefault && !r.IsFingerOnlyMode));
            }

            // Readers with their own enforcement are judged by their own bit. The two filters
            // split on CardTechEnforcementUseSiteDefault, so no reader is added twice.
            morphoReadersWithClassicEnabled.AddRange(morphoReaders.Where(r => !r.CardTechEnforcementUseSiteDefault && !r.IsFingerOnlyMode && r.IsMifareClassicEnabled));

            if (morphoReadersWithClassicEnabled.Any())
            {
                severity = Severity.High;
                recommendations.Add("Consider migrating to MIFARE DESFire, disable MIFARE Classic support on readers.");
                flaggedItemCount = morphoReadersWithClassicEnabled.Count;
                details.Add("Morpho Readers with MIFARE Classic enabled", morphoReadersWithClassicEnabled);
            }
            // The count is always reported, including 0 when no reader is flagged.
            summary.Add("Number of Morpho Readers with MIFARE Classic enabled", morphoReadersWithClassicEnabled.Count);

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }
    }
}
