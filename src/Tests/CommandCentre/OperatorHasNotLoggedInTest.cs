/*
 * Flags Command Centre operators whose most recent logon event is at least LOGIN_THRESHOLD (60)
 * days old. DoTestAsync first loads candidate operators into a list, each with LastLogin set to a
 * sentinel minimum date. A second query over logon events then fills in LastLogin and its display
 * string on the matching list entries in place. Afterwards anyone inside the threshold is dropped
 * and the rest are reported, so an operator with no logon event at all is flagged.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
    /// <summary>
    /// Checks for operators who haven't logged on for at least 60 days. 
    /// </summary>
    [TestID("1C045AE1-BB6F-47A6-8521-0DE7BB186039")]
    class OperatorHasNotLoggedInTest : Test
    {
        private const int LOGIN_THRESHOLD = 60;
        public OperatorHasNotLoggedInTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.Users;
        }

        protected override string GetDescription()
        {
            return $"Checks for operators who haven't logged on to Command Centre for {LOGIN_THRESHOLD} days or more. If found, the test is flagged with Low Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Low };
        }

        protected async override Task<TestResult> DoTestAsync()
        {
            int flaggedItemCount = 0;
            Severity severity = Severity.None;
            var recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            var today = DateTime.Now;
            string query =
                @"
SELECT ft.ID, ft.Name
FROM Operator o
	INNER JOIN OperatorClubMembershipPair oc ON oc.OperatorID = o.FTItemID
	INNER JOIN FTItem ft on ft.ID = o.FTItemID
WHERE 
    ft.DeletionTime IS NULL 
    AND ft.HomeServerID = 0
    AND o.AllowCommandCentreLogon = 1
GROUP BY
	ft.ID, ft.Name";

            // The joins keep only local, undeleted operators that are allowed to log on and belong
            // to at least one OperatorClubMembershipPair row. GROUP BY collapses the duplicate
            // rows that an operator with several memberships would otherwise produce.
            List<OperatorItem> operators = await DatabaseHelper.ExecuteQueryAndProcess(query, async (reader) =>
            {
                return await ProcessOperators(reader);
            });

            query = @"
SELECT ri.FTItemID, MAX(e.OccurrenceTime) AS OccurrenceTime
FROM EVENT e
	INNER JOIN RelatedItems ri ON e.ID = ri.EventID
WHERE 
	e.EventType = 15000 --evOpLogon
	AND ri.RelationCode = 14 --erOperator
GROUP By 
	ri.FTItemID
ORDER BY
	OccurrenceTime DESC";

            // The returned list is discarded because ProcessOperatorLogins updates the same
            // OperatorItem objects held in operators. Logon rows for items not in that list change
            // nothing.
            await DatabaseHelper.ExecuteQueryAndProcess(query, async (reader) =>
            {
                return await ProcessOperatorLogins(reader, operators);
            }, false);

            // Remove the ones that have logged in within the threshold.
            for (int index = operators.Count - 1; index >= 0; index--)
            {
                // Walking backwards means RemoveAt only shifts entries already visited. Both dates
                // are local time, so a logon 59.5 days ago gives TotalDays 59.5 and the operator
                // is removed, while 60.0 keeps it.
                if ((today - operators[index].LastLogin).TotalDays < LOGIN_THRESHOLD)
                {
                    operators.RemoveAt(index);
                }
            }


            if (operators.Any())
            {
                severity = Severity.Low;
                recommendations.Add($"Review these operators and assess whether they should have operator privileges or not as they have not logged into Command Centre for at least {LOGIN_THRESHOLD} days.");

                flaggedItemCount = operators.Count;
                details.Add($"Operators that haven't logged in at least {LOGIN_THRESHOLD} days.", operators);
            }

            // The count is added even when it is zero, so the summary always carries this key.
            summary.Add($"Number of operators that haven't logged in at least {LOGIN_THRESHOLD} days.", operators.Count);

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        private async Task<List<OperatorItem>> ProcessOperators(SqlDataReader operatorReader)
        {
            var operators = new List<OperatorItem>();
            if (operatorReader.HasRows)
            {
                while (await operatorReader.ReadAsync())
                {
                    // Columns are read by position, matching ID then Name in the first query.
                    // DateTime.MinValue marks an operator with no known logon.
                    operators.Add(new OperatorItem((int)operatorReader[0], (string)operatorReader[1], DateTime.MinValue));
                }
            }

            return operators;
        }

        private async Task<List<OperatorItem>> ProcessOperatorLogins(SqlDataReader operatorReader, List<OperatorItem> operators)
        {
            if (operatorReader.HasRows)
            {
                while (await operatorReader.ReadAsync())
                {
                    var FTItem = (int)operatorReader[0];
                    var LoginTime = (DateTime)operatorReader[1];

                    // Each row does a linear search of the list, and an FTItemID with no matching
                    // operator is skipped.
                    var Operator = operators.FirstOrDefault(op => op.Id == FTItem);
                    if (Operator != null)
                    {
                        // SqlDataReader gives this DateTime an unspecified Kind, which ToLocalTime
                        // treats as UTC. That puts it on the same local clock as DateTime.Now in
                        // DoTestAsync.
                        Operator.LastLogin = LoginTime.ToLocalTime();
                        Operator.LastLoginString = Operator.LastLogin.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    }
                }
            }

            return operators;
        }

        private class OperatorItem : Item
        {
            /// <summary>
            /// LastLogin stays out of the JSON. The formatted LastLoginString is serialized under
            /// the name LastLogin instead and stays empty for operators with no logon event.
            /// </summary>
            [JsonIgnore]
            public DateTime LastLogin { get; set; }

            [JsonProperty(PropertyName = "LastLogin")]
            public string LastLoginString { get; set; }

            public OperatorItem(int id, string name, DateTime lastLogin) : base(id, name)
            {
                this.LastLogin = lastLogin.ToLocalTime();
                this.LastLoginString = string.Empty;
            }
        }
    }
}
