/*
 * Flags Command Centre access groups whose privilege flags have the bit tested in the SQL below,
 * at Info severity, and reports how many cardholders each group has. DoTestAsync runs one grouped
 * query through DatabaseHelper.ExecuteQueryAndProcess, which hands the reader to
 * ProcessAccessGroups. That method turns each row into an AccesGroupAndCardholderCount. The
 * resulting list then sets the severity, the flagged count, the details entry and the summary
 * count.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre
{
    [TestID("7CECCC5B-D235-47C6-911C-E648A08F03E6")]
    internal class AccessGroupPinExemptionTest : Test
    {
        #region Fields
        /// <summary>
        /// Column names read by ProcessAccessGroups. Each must equal an alias in the query's select
        /// list, or the reader's name indexer throws when the row is read.
        /// </summary>
        private const string ClubIdColumnName = "ClubId";
        private const string ClubNameColumnName = "ClubName";
        private const string MemberShipColumnName = "MembershipCount";

        #endregion Fields

        /// <summary>
        /// AccesGroupPinExemptionTest test.
        /// </summary>
        /// <param name="testParams">Test parameters.</param>
        public AccessGroupPinExemptionTest(ITestParams testParams) : base(testParams)
        {
        }

        #region Public Methods

        /// <summary>
        /// Returns the test name.
        /// </summary>
        /// <returns></returns>
        public override string GetTestName() => "Access Group PIN Exemption Test";

        #endregion Public Methods

        #region Protected Methods

        /// <inheritdoc />
        protected override Category GetCategory() => Category.Configuration;

        /// <inheritdoc />
        protected override string GetDescription() =>
            "Checks for Access Groups with the PIN Exemption Privilege enabled. If found, the test is flagged with Info Severity.";

        /// <inheritdoc />
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities() =>
            new List<Severity>
            {
                Severity.None,
                Severity.Info,
            };

        /// <inheritdoc />
        protected override CommandCentreVersion MinimumSupportedVersion => new CommandCentreVersion(910, 0);

        /// <inheritdoc />
        protected override async Task<TestResult> DoTestAsync()
        {
            // Safe defaults.
            var flaggedItemCount = 0;
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            // Joins memberships to item names and keeps only clubs whose PrivilegeFlags have the
            // masked bit set. It then groups by club, so each row is one group with its member
            // count. A group with no membership pairs produces no row at all.
            var query = "select p.ClubID as ClubId, club.Name as ClubName, count(p.CardholderID) as MembershipCount from ClubMembershipPair p\r\njoin FTItem club on p.ClubID = club.ID\r\nwhere p.ClubID in (select FTItemID from Club where PrivilegeFlags & 0x1000000 <> 0)\r\ngroup by p.ClubID, club.Name";
            // ProcessAccessGroups consumes the reader inside this call, so the awaited value is
            // already the finished list.
            var accessGroupsAndCounts = await DatabaseHelper.ExecuteQueryAndProcess(query, ProcessAccessGroups, true);

            // An empty list keeps the safe defaults: severity None, no recommendations and no
            // details.
            if (accessGroupsAndCounts.Any())
            {
                severity = Severity.Info;
                recommendations.Add("Minimise the number of members in the Access Groups which have the PIN Exemption Privilege enabled");
                // This is the number of qualifying groups, not the number of cardholders. For
                // example, three groups with 40 members in total give 3.
                flaggedItemCount = accessGroupsAndCounts.Count;
                details.Add("Count of Cardholders in Access Groups with the PIN Exemption.", accessGroupsAndCounts);
            }
           
            // Added outside the branch so the summary always carries the count, showing 0 when
            // nothing was found.
            var numberOfFlaggedAccessGroups = accessGroupsAndCounts.Count;
            summary.Add("Number of Access Groups with the PIN Exemption Privilege enabled", numberOfFlaggedAccessGroups);

            return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
        }

        private static async Task<List<AccesGroupAndCardholderCount>> ProcessAccessGroups(SqlDataReader agReader)
        {
            var accessGroupsAndCounts = new List<AccesGroupAndCardholderCount>();

            // With no rows the loop is skipped and an empty list comes back, which the caller
            // reads as nothing to flag.
            if (agReader.HasRows)
            {
                while (await agReader.ReadAsync())
                {
                    // The direct casts need non-null int and string columns. SQL count yields int,
                    // so the cast for MembershipCount matches the query.
                    accessGroupsAndCounts.Add(new AccesGroupAndCardholderCount((int) agReader[ClubIdColumnName],
                        (string) agReader[ClubNameColumnName],
                        (int) agReader[MemberShipColumnName]));
                }
            }
            return accessGroupsAndCounts;
        }

        /// <summary>
        /// Result row placed in the details. Item holds the id and name, and MembershipCount adds
        /// the group's member count.
        /// </summary>
        private class AccesGroupAndCardholderCount : Item
        {
            /// <summary>
            /// Number of cardholders in the Access Group.
            /// </summary>
            public int MembershipCount { get; set; }

            /// <summary>
            /// Access Group with The PinExemption Privilege and Number of Cardholders in the Access Group.
            /// </summary>
            /// <param name="id">Item ID.</param>
            /// <param name="name">Item name.</param>
            /// <param name="cardholderMemershipCount">Number of Cardholders in the Access Group.</param>
            public AccesGroupAndCardholderCount(int id, string name, int cardholderMemershipCount) : base(id, name)
            {
                MembershipCount = cardholderMemershipCount;
            }
        }

        #endregion Protected Methods
    }
}
