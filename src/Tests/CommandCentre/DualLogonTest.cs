/*
 * Finds operators who may log on through both Command Centre and Windows and whose item has no
 * deletion time, then turns them into a test result. DoTestAsync passes the SQL text and
 * GenerateResults to DatabaseHelper.ExecuteQueryAndProcess, which hands the query's SqlDataReader
 * to GenerateResults. GenerateResults reads each row into an Operator and reports the operators as
 * a count, a summary entry and a detail list. GetRunnability narrows the base class's runnability
 * by product release.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
    /// <summary>
    /// This Test checks for Dual Logon. This is a weak setting as Both Command Centre and Windows
    /// uses the same password for authentication. If a user account has a weak password, then
    /// an attacker could potentially compromise both Command Centre and their Windows account.
    /// A message is given if Dual Logon is enabled and the Severity of the test is High if
    /// Dual Logon Users are found.
    /// </summary>
    [Base.TestID("C86070F4-DE2B-4EBF-8C3B-9E4CFDE3506E")]
    internal class DualLogonTest : Base.Test
    {
        public DualLogonTest(Base.ITestParams testParams) : base(testParams) { }

        protected override Category GetCategory()
        {
            return Category.Users;
        }

        protected override string GetDescription()
        {
            return "Checks for Operators that have both a Command Centre and a Windows Logon enabled. If any are found, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        public override Base.TestRunnability GetRunnability()
        {
            var baseRunnability = base.GetRunnability();
            // Only a Runnable base result is changed; any other base result is returned as is, so
            // release 709 gives VersionNotSupported while 710 keeps Runnable.
            if (baseRunnability == Base.TestRunnability.Runnable
                && TestParams.Version.Release < 710)
            {
                return Base.TestRunnability.VersionNotSupported;
            }
            return baseRunnability;
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            // The SELECT column order (ID, FirstName, LastName, LogonName) must match the reader
            // indexes 0 to 3 in GenerateResults, and ORDER BY fixes the order of the detail list.
            return await DatabaseHelper.ExecuteQueryAndProcess(
                $@"SELECT ft.ID, c.FirstName, c.LastName, op.LogonName
									FROM Operator op 
									INNER JOIN Cardholder c on c.FTItemID = op.FTItemID 
									INNER JOIN FTItem ft on ft.ID = op.FTItemID 
									WHERE op.AllowCommandCentreLogon = 1 AND op.AllowWindowsLogon = 1 AND 
									ft.DeletionTime IS NULL
									ORDER BY c.FirstName",
                GenerateResults, true);
        }

        /// <summary>
        /// Adds the logon name to Item, which gets the item ID and the joined first and last name.
        /// </summary>
        private class Operator : Item
        {
            public string Logon { get; }

            public Operator(int id, string name, string logon) : base(id, name)
            {
                Logon = logon;
            }
        }

        private async Task<TestResult> GenerateResults(SqlDataReader dualLogonDataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            ICollection<Operator> dualLogonOperators = new List<Operator>();

            // Severity and recommendation come from HasRows before any row is read, so no rows
            // gives None, no recommendation, a count of 0 and an empty detail list.
            if (dualLogonDataReader.HasRows)
            {
                severity = Severity.High;
                recommendations.Add(
                    "Ensure that passwords for dual logon are suitably complex, or disable dual logon.");
                while (await dualLogonDataReader.ReadAsync())
                {
                    var id = (int)dualLogonDataReader[0];
                    // Builds the display name from the first and last name, so "Ann" and "Lee"
                    // become "Ann Lee".
                    var name = string.Format("{0} {1}", (string)dualLogonDataReader[1],
                        (string)dualLogonDataReader[2]);
                    var logon = (string)dualLogonDataReader[3];
                    dualLogonOperators.Add(new Operator(id, name, logon));
                }
            }

            // One Operator is added per row read, so this equals the number of rows the query
            // returned.
            var numberOfItems = dualLogonOperators.Count;

            summary.Add("Number of Dual-Logon Operators", dualLogonOperators.Count);
            details.Add("Dual-Logon Operators", dualLogonOperators);

            return new TestResult(numberOfItems, severity, recommendations, summary, details);
        }
    }
}
