/*
 * Reports every non-deleted, local item of type ID 49 as a Seltenor IV reader, and rates the run
 * High if there is at least one. DoTestAsync passes the sorted ID/name rows to GenerateResults,
 * which wraps each row in a SeltenorReader item and fills the summary count, the details list and
 * a single upgrade recommendation.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    /// <summary>
    /// Checks for the usage of a Seltenor Reader.
    /// </summary>
    /// <remarks>
    /// Seltenor readers have no manufacturer support and must be replaced.
    /// </remarks>
    [TestID("D0CA20BB-FC64-4C7D-B4B0-D765B93B79AB")]
    internal class SeltenorUsageTest : Test
    {
        /// <summary>
        /// Constructor, setting reference to <see cref="ITestParams"/>.
        /// </summary>
        /// <param name="testParams">Interface to the test parameters.</param>
        public SeltenorUsageTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <inheritdoc cref="Test.GetCategory"/>
        protected override Category GetCategory()
        {
            return Category.ExtendedUnknown;
        }

        /// <inheritdoc cref="Test.GetDescription"/>
        protected override string GetDescription()
        {
            return "Checks for the usage of Seltenor IV Readers. If any such Readers are found, the test is flagged with High Severity";
        }

        /// <inheritdoc cref="Test.GetPossibleSeverities"/>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        /// <inheritdoc cref="Test.DoTestAsync"/>
        protected override Task<TestResult> DoTestAsync()
        {
            // The join to FTItemType adds no selected column. Rows are limited by the TypeID
            // filter, deleted items are excluded and HomeServerID must be 0. Ordering by name
            // makes the details list alphabetical.
            return DatabaseHelper.ExecuteQueryAndProcess<TestResult>(
                    "SELECT ft.ID, ft.Name " +
                         "FROM FTItem ft " +
                         "INNER JOIN FTItemType fttype on ft.TypeID = fttype.ID " +
                         "WHERE ft.TypeID = 49 AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0 " +
                         "ORDER BY ft.Name",
                    GenerateResults);
        }

        private async Task<TestResult> GenerateResults(SqlDataReader seltenorDataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            var seltenorReaders = new List<SeltenorReader>();

            // Severity and the recommendation depend only on HasRows. Severity is set once before
            // reading, and the recommendation is added after the loop, so exactly one
            // recommendation appears however many readers are found.
            if (seltenorDataReader.HasRows)
            {
                severity = Severity.High;

                while (await seltenorDataReader.ReadAsync())
                {
                    // Column positions follow the SELECT order: 0 is the ID and 1 is the name.
                    var id = (int)seltenorDataReader[0];
                    var name = (string)seltenorDataReader[1];

                    seltenorReaders.Add(new SeltenorReader(id, name));
                }

                recommendations.Add("Upgrade from Seltenor IV readers to a supported reader.");
            }

            // Each reader counts as one flagged item. With no rows this is 0, and the summary and
            // details still get an entry, with an empty list.
            var itemsFlaggedCount = seltenorReaders.Count;

            summary.Add("Number of Seltenor IV Readers", seltenorReaders.Count);

            details.Add("Seltenor IV Readers", seltenorReaders);

            return new TestResult(itemsFlaggedCount, severity, recommendations, summary, details);
        }

        private class SeltenorReader : Item
        {
            public SeltenorReader(int id, string name) : base(id, name)
            {
            }
        }
    }
}
