/*
 * Reports cardholders who hold enabled cards that have no PIN set. DoTestAsync first checks for an
 * EnableLegacyPin column in SingleValues. If the column exists and its value is false, it returns
 * a zero result without querying cards. Otherwise it runs a grouped query, and GenerateResults
 * builds one Cardholder per row with that cardholder's count of PIN-less cards. The
 * legacyPinSettingExists field is written in DoTestAsync before the query runs and read in
 * GenerateResults to choose the recommendation text, so it must be set before GenerateResults is
 * invoked.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Card
{
    /**
     * Cardholders with Default PIN on Cards
     */
    [TestID("4BF35267-2F9E-456B-95A5-1465777AD260")]
    internal class CardholderWithDefaultPinCardsTest : Test
    {
        /// <summary>
        /// Records whether the database has the EnableLegacyPin column. It stays false until
        /// DoTestAsync sets it.
        /// </summary>
        private bool legacyPinSettingExists = false;

        public CardholderWithDefaultPinCardsTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.Users;
        }

        /// <summary>
        /// Runs below release 730 are reported as unsupported; any other runnability from
        /// the base passes through unchanged.
        /// </summary>
        public override TestRunnability GetRunnability()
        {
            var runnability = base.GetRunnability();
            if (runnability == TestRunnability.Runnable && TestParams.Version.Release < 730)
            {
                return TestRunnability.VersionNotSupported;
            }
            return runnability;
        }

        public override string GetTestName()
        {
            return "Cardholder With Default PIN on Cards Test";
        }

        protected override string GetDescription()
        {
            return "Checks for Cardholders with the default PIN on the Card. If any are found, the test is flagged with Medium Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.Medium };
        }

        protected override async Task<TestResult> DoTestAsync()
        {

            // When the column is absent, the whole legacy check is skipped and the card query
            // always runs.
            legacyPinSettingExists = await DatabaseHelper.IsValidColumn("SingleValues", "EnableLegacyPin");
            if (legacyPinSettingExists)
            {
                // If legacy PIN mode is off, no card counts as having the default PIN. The test
                // then stops here with Severity.None and zero counts.
                bool legacyPinMode = await DatabaseHelper.QueryBool("SingleValues", "EnableLegacyPin");
                if (!legacyPinMode)
                {
                    IDictionary<string, object> summary = new Dictionary<string, object>();
                    IDictionary<string, object> details = new Dictionary<string, object>();

                    // Uses the same summary key that GenerateResults uses, so both paths report
                    // under one label.
                    summary.Add("Number of Cardholders with default PIN Cards", 0);
                    details.Add("Cardholders with default PIN Cards", 0);

                    return new TestResult(0, Severity.None, new List<string>(), summary, details);
                }
            }

            // Returns one row per undeleted local cardholder, counting their enabled cards whose
            // PIN is NULL. Cards of the card types listed in the NOT IN clause are excluded. For
            // example, a cardholder with three such cards on ordinary card types yields a single
            // row with a count of 3. Rows are ordered by first name, then last name.
            return await DatabaseHelper.ExecuteQueryAndProcess("SELECT chft.ID, ch.FirstName, ch.LastName, COUNT(chft.ID) as 'Num No Pin Cards' FROM Cardholder ch\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tINNER JOIN FTItem chft on chft.ID = ch.FTItemID\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tINNER JOIN Card c on c.CardholderID = ch.FTItemID\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tINNER JOIN CardType ct on c.CardTypeID = ct.FTItemID\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tINNER JOIN FTItem ctft on ctft.ID = ct.FTItemID\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tWHERE c.IsEnabled = 1 AND c.PIN IS NULL AND chft.DeletionTime IS NULL and chft.HomeServerID = 0\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t      AND ctft.TypeID not in \r\n" +
                                        "                                                                            (159, -- ftitPIVCardType\r\n" +
                                        "                                                                             198, -- ftitMobileCredentialType\r\n" +
                                        "                                                                             233, -- ftitFido2CredentialType\r\n" +
                                        "                                                                             243) -- ftitDigitalIdType\r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tGROUP BY chft.ID, ch.FirstName, ch.LastName \r\n" +
                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tORDER BY ch.FirstName, ch.LastName", GenerateResults, true);
        }

        private async Task<TestResult> GenerateResults(System.Data.SqlClient.SqlDataReader cardholderDataReader)
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            List<Cardholder> cardholders = new List<Cardholder>();
            // Unlike the card type tests, nothing is decided inside this block. Severity and
            // recommendations are set after the loop from the collected list.
            if (cardholderDataReader.HasRows)
            {
                while (await cardholderDataReader.ReadAsync())
                {
                    int id = (int)cardholderDataReader[0];
                    string firstName = (string)cardholderDataReader[1];
                    string lastName = (string)cardholderDataReader[2];
                    // The fourth column is the COUNT value, read as an int.
                    int numNoPinCards = (int)cardholderDataReader[3];

                    cardholders.Add(new Cardholder(id, firstName, lastName, numNoPinCards));
                }
            }

            int numItems = cardholders.Count;

            // At least one cardholder is needed for Medium severity. With none, the result keeps
            // None and an empty recommendation list.
            if (cardholders.Any())
            {
                severity = Severity.Medium;

                // Legacy PIN mode is mentioned only when its setting exists. The early return in
                // DoTestAsync means this path runs either with the mode enabled or with the
                // setting absent.
                if (legacyPinSettingExists)
                {
                    recommendations.Add("Disable 'Zalmelin Legacy PIN mode' and/or allocate user-defined PINs to all Cards.");
                }
                else
                {
                    recommendations.Add("Allocate user-defined PINs to Cards.");
                }

            }

            summary.Add("Number of Cardholders with default PIN Cards", cardholders.Count);
            details.Add("Cardholders with default PIN Cards", cardholders);

            return new TestResult(numItems, severity, recommendations, summary, details);
        }

        private class Cardholder : Item
        {
            /// <summary>
            /// Newtonsoft serializes this property under the label "Number of Default PIN Cards"
            /// instead of its member name.
            /// </summary>
            [JsonProperty(PropertyName = "Number of Default PIN Cards")]
            public int NumberOfNoPinCards { get; }

            /// <summary>
            /// The display name joins the first and last name with one space, so "First" and "Last"
            /// become "First Last".
            /// </summary>
            public Cardholder(int id, string firstName, string lastName, int numberOfNoPinCards) : base(id, firstName + " " + lastName)
            {
                NumberOfNoPinCards = numberOfNoPinCards;
            }
        }
    }
}
