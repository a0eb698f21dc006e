/*
 * Flags readers that have a Card Read Output whose output is wired to at least one door.
 * DoTestAsync runs one query that lists each non-deleted, local reader paired with its output
 * item, and hands the rows to GenerateResults. For every row, GenerateResults runs a second query,
 * built by GetDoorsConnectedToOutputQuery and read by ProcessDoorsFromOutput, to collect the doors
 * tied to that output. Only readers with a non-empty door list are reported, nested as CardReader,
 * Output and Door objects in the details. Any one of them raises the result to Critical.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
    /// <summary>
    /// Checks if the Card Read Output is in use by an Door, possibly for an unknown purpose, when the output should not be in use.
    /// </summary>
    [TestID("DB86D749-A31D-4DB9-BCC2-01AA65E283A1")]
    internal class CardReadOutputTest : Test

    {
        /// <summary>
        /// Constructor, setting reference to <see cref="ITestParams"/>.
        /// </summary>
        /// <param name="testParams">Interface to the test parameters.</param>
        public CardReadOutputTest(ITestParams testParams) : base(testParams)
        {
        }

        /// <inheritdoc cref="Test.GetCategory"/>
        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        /// <inheritdoc cref="Test.GetDescription"/>
        protected override string GetDescription()
        {
            return "Checks whether any HBUS or Seltenor Readers have a Card Read Output set, and then determines whether these outputs are used by a Door. " +
                   "If the output is set and is used by a Door, the test is flagged with Critical Severity.";
        }

        /// <inheritdoc cref="Test.GetPossibleSeverities"/>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Critical };
        }

        /// <summary>
        /// Builds the door lookup for one output. It finds doors linked through DoorRelation by
        /// RelatedItemID, leaves out deleted doors and doors whose HomeServerID is not 0, and sorts
        /// them by name.
        /// </summary>
        private static string GetDoorsConnectedToOutputQuery(int outputId)
        {
            return "SELECT door.ID, door.Name " +
                "FROM DoorRelation rel " +
                "INNER JOIN FTItem door on door.ID = rel.DoorID " +
                $"WHERE rel.RelatedItemID = {outputId} AND door.DeletionTime IS NULL AND door.HomeServerID = 0 " +
                "ORDER BY door.Name";
        }

        /// <inheritdoc cref="Test.DoTestAsync"/>
        protected override Task<TestResult> DoTestAsync()
        {
            // Joins each relationship row to its output item and its reader item. It keeps readers
            // whose type falls in the GenericType -65 group and relationships of kind 2902, and
            // drops deleted or non-local items on both sides. The column order (reader ID, reader
            // name, type key, output ID, output name) is what GenerateResults reads by index.
            return DatabaseHelper.ExecuteQueryAndProcess(
                "SELECT ftReader.ID, ftReader.Name, readerType.NameKeyCode, " +
                            "ftOutput.ID, ftOutput.Name " +
                        "FROM FTItemRelationship relationship " +
                        "INNER JOIN FTItem ftOutput on ftOutput.ID = relationship.ItemID " +
                        "INNER JOIN FTItem ftReader on ftReader.ID = relationship.DependentID " +
                        "INNER JOIN FTItemType readerType on readerType.ID = ftReader.TypeID " +
                        "INNER JOIN FTItemType outputType on outputType.ID = ftOutput.TypeID " +
                        "INNER JOIN UnnamedItemTypes itemGroup on readerType.ID = itemGroup.FTItemTypeId " +
                        "WHERE itemGroup.GenericType = -65 AND relationship.Relationship = 2902 AND " +
                            "ftReader.DeletionTime IS NULL AND ftOutput.DeletionTime IS NULL " +
                            "AND ftReader.HomeServerID = 0 AND ftOutput.HomeServerID = 0 " +
                        "ORDER BY ftReader.Name, ftOutput.Name",
                GenerateResults);
        }

        /// <summary>
        /// Walks every reader/output row, queries the doors for that output, and builds the result.
        /// A reader with several qualifying outputs yields one CardReader entry per output, so
        /// itemsFlaggedCount counts reader/output pairs, not distinct readers.
        /// </summary>
        private async Task<TestResult> GenerateResults(SqlDataReader cardReaderOutputDataReader)
        {
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();
            var cardReadersWithOutput = new List<CardReader>();

            if (cardReaderOutputDataReader.HasRows)
            {
                while (await cardReaderOutputDataReader.ReadAsync())
                {
                    // Indexes 0 to 4 must match the SELECT column order in DoTestAsync; the casts
                    // throw if a column comes back as DBNull.
                    int readerId = (int)cardReaderOutputDataReader[0];
                    var readerName = (string)cardReaderOutputDataReader[1];
                    var readerType = CCNTResourceManager.Instance.GetTypeName((int)cardReaderOutputDataReader[2]);
                    int outputId = (int)cardReaderOutputDataReader[3];
                    var outputName = (string)cardReaderOutputDataReader[4];
                    
                    // One door query runs per row and is awaited before the next ReadAsync, so the
                    // number of queries grows with the number of reader/output pairs.
                    var doors = await DatabaseHelper.ExecuteQueryAndProcess(GetDoorsConnectedToOutputQuery(outputId), ProcessDoorsFromOutput);

                    // Outputs with no linked door are dropped: they neither raise severity nor
                    // appear in details. Example: three rows where only the second output has
                    // doors give one flagged entry and Critical.
                    if (doors.Count > 0)
                    {
                        severity = Severity.Critical;
                        cardReadersWithOutput.Add(new CardReader(readerId, readerName, readerType, new Output(outputId, outputName, doors)));

                    }
                }
            }
            var itemsFlaggedCount = cardReadersWithOutput.Count;

            if (itemsFlaggedCount > 0)
            {
                recommendations.Add("Reconfigure Card Read Output.");
            }

            // Summary and details are added even when nothing is flagged, so a clean run reports a
            // count of 0 and an empty list.
            summary.Add("Number of readers with Card Read Output set", cardReadersWithOutput.Count);
            details.Add("Readers with Card Read Output set", cardReadersWithOutput);


            return new TestResult(itemsFlaggedCount, severity, recommendations, summary, details);
        }

        /// <summary>
        /// Turns the door rows into Door items in query order, which is by door name. An empty
        /// result yields an empty list rather than null, which GenerateResults relies on when it
        /// checks Count.
        /// </summary>
        private async Task<IReadOnlyList<Door>> ProcessDoorsFromOutput(SqlDataReader doorsDataReader)
        {
            var doors = new List<Door>();

            if (doorsDataReader.HasRows)
            {
                while (await doorsDataReader.ReadAsync())
                {
                    var doorId = (int)doorsDataReader[0];
                    var doorName = (string)doorsDataReader[1];
                    doors.Add(new Door(doorId, doorName));
                }
            }

            return doors;
        }

        private class CardReader : TypedItem
        {
            /// <summary>
            /// Order = 1 sorts Output after any serialized properties that keep Json.NET's default
            /// order.
            /// </summary>
            [JsonProperty(Order = 1)]
            public Output Output { get; }

            public CardReader(int id, string name, string type, Output output) : base(id, name, type)
            {
                Output = output;
            }
        }

        private class Output : Item
        {
            [JsonProperty(Order = 1)]
            public IReadOnlyList<Door> Doors { get; }

            public Output(int id, string name, IReadOnlyList<Door> doors) : base(id, name)
            {
                Doors = doors;
            }
        }

        private class Door : Item
        {
            public Door(int id, string name) : base(id, name)
            {
            }
        }
    }
}
