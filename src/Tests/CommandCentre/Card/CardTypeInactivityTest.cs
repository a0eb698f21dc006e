/*
 * Flags card types whose inactivity timeout is set to zero. DoTestAsync builds a SQL query over
 * CardType, joined to its FTItem and item type, that keeps only undeleted items with HomeServerID
 * 0. It passes that query and GenerateResults to DatabaseHelper.ExecuteQueryAndProcess, which
 * gives the resulting reader to GenerateResults. GenerateResults turns each row into a CardType
 * and reports the count, High severity when any row came back, and the full list in the details.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Card
{
    /**
     * Global Card Type Inactivity Timeout
     */
    [TestID("C8DB7435-99EE-4CA1-9F44-2FC34CF53B08")]
    internal class CardTypeInactivityTest : Test
    {
        public CardTypeInactivityTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks for Card Types that do not have an Inactivity Timeout configured. If any are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.High };
        }

        protected override Task<TestResult> DoTestAsync()
        {
            // Read once per run. When the PIV feature is not licensed, the query also drops rows
            // of type 159. When it is licensed, those rows stay in.
            var piv = LicenseHelper.IsFeatureEnabled(CCFeature.PIV);

            // Types 233 and 243 are excluded in every case. Each appended fragment ends in a space
            // so the conditions stay apart. For example, with PIV off the filter reads "...
            // HomeServerID = 0 AND ft.TypeID != 159 AND ft.TypeID != 233 AND ft.TypeID != 243
            // ORDER BY ft.Name".
            return DatabaseHelper.ExecuteQueryAndProcess("SELECT ft.ID, ft.Name, fttype.NameKeyCode\r\n" +
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tFROM CardType ct\r\n" +
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tINNER JOIN FTItem ft on ft.ID = ct.FTItemID\r\n" +
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tINNER JOIN FTItemType fttype on ft.TypeID = fttype.ID \r\n" +
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tWHERE ct.InactivityTimeout = 0 AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0 " +
                                                        (!piv ? "AND ft.TypeID != 159 " : " ") +
                                                        "AND ft.TypeID != 233 AND ft.TypeID != 243 ORDER BY ft.Name", GenerateResults, true);
        }

        private async Task<TestResult> GenerateResults(System.Data.SqlClient.SqlDataReader cardInactivityDataReader)
        {
            Severity severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            ICollection<CardType> noTimeoutCardTypes = new List<CardType>();
            // Severity and the recommendation depend on HasRows rather than the final count. They
            // still agree with the count, because every returned row is added to the list.
            if (cardInactivityDataReader.HasRows)
            {
                severity = Severity.High;
                recommendations.Add("Set Inactivity Timeout on Card Types.");
                while (await cardInactivityDataReader.ReadAsync())
                {
                    // Column positions follow the SELECT order: ID, Name, NameKeyCode. The direct
                    // casts expect non-null int and string values.
                    int id = (int)cardInactivityDataReader[0];
                    string name = (string)cardInactivityDataReader[1];
                    // The numeric NameKeyCode is turned into a readable type name through
                    // CCNTResourceManager before it is stored.
                    string type = CCNTResourceManager.Instance.GetTypeName((int)cardInactivityDataReader[2]);

                    noTimeoutCardTypes.Add(new CardType(id, name, type));
                }
            }

            int numCtWithNoInactivityTimeout = noTimeoutCardTypes.Count;

            summary.Add("Number of Card Types that do not have an Inactivity Timeout configured", noTimeoutCardTypes.Count);
            details.Add("Card Types that do not have an Inactivity Timeout configured", noTimeoutCardTypes);

            // The first argument is the number of card types without a timeout, which is 0 when
            // the query returns nothing.
            return new TestResult(numCtWithNoInactivityTimeout, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Carries the id, name and resolved type name of each flagged card type. The list of these
        /// becomes the details entry.
        /// </summary>
        private class CardType : TypedItem
        {
            public CardType(int id, string name, string type) : base(id, name, type)
            {
            }
        }
    }
}
