/*
 * Finds controllers related to more than MAX_SUGGESTED_DOOR_COUNT live doors and reports them with
 * Info severity. One SQL query returns a row for each controller–door pair, limited by a subquery
 * to controllers over the limit. ConvertResultsToControllerDoorDictionary groups those rows into a
 * door list for each controller. DoTestAsync then turns each group into a readable key with its
 * door names, counts the controllers, and adds the recommendation from GetRecommendation when any
 * are found.
 */
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller;

/// <summary>
///     Checks if a Controller has configured with more than 10 Doors
/// </summary>
[TestID("808C5B30-099F-4446-8A54-CB75A388D03E")]
internal class DoorsPerControllerTest(ITestParams testParams) : Base.Test(testParams)
{
    /// <summary>
    /// Used in the SQL HAVING clause and in the description, summary, details and recommendation
    /// text, so changing it moves the threshold and all the wording together.
    /// </summary>
    private const int MAX_SUGGESTED_DOOR_COUNT = 10;

    protected override Category GetCategory()
    {
        return Category.Configuration;
    }

    public override string GetTestName()
    {
        return "Doors per Controller Test";
    }

    protected override string GetDescription()
    {
        return
                $"Checks how many Doors are assigned per Controller. If {MAX_SUGGESTED_DOOR_COUNT} or fewer, the test passes. " +
                $"If more than {MAX_SUGGESTED_DOOR_COUNT}, the test is flagged with Info severity.";
    }

    protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
    {
        return new List<Severity> { Severity.None, Severity.Info };
    }


    protected override async Task<TestResult> DoTestAsync()
    {
        var flaggedItemCount = 0;
        var severity = Severity.None;
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        // The subquery keeps only controllers with more than MAX_SUGGESTED_DOOR_COUNT relations
        // to live doors on this server, so every returned row belongs to a flagged controller.
        var query = "SELECT ft.name AS 'Controller', ft.Id AS 'Controller Id', ft2.name as 'Door', ft2.ID as 'Door Id'\r\n                  " +
                                      "FROM FTItem ft\r\n                  " +
                                      "JOIN DoorRelation dr ON dr.RelatedItemID = ft.ID\r\n                  " +
                                      "JOIN FTItem ft2 ON ft2.ID = dr.DoorID\r\n                  " +
                                      "WHERE dr.RelationCode = 99 -- Controller\r\n                  " +
                                      "AND dr.RelatedItemID IS NOT NULL\r\n                  " +
                                      "AND ft.DeletionTime IS NULL\r\n                  " +
                                      "AND ft.HomeServerID = 0\r\n                  " +
                                      "AND ft2.DeletionTime IS NULL\r\n                  " +
                                      "AND ft2.HomeServerID = 0\r\n                  " +
                                      "AND dr.RelatedItemID IN (\r\n\t                  " +
                                      "SELECT dr2.RelatedItemID\r\n\t                  " +
                                      "FROM DoorRelation dr2\r\n\t                  " +
                                      "JOIN FTItem ft3 ON ft3.ID = dr2.DoorID\r\n\t                  " +
                                      "WHERE RelatedItemID IS NOT NULL\r\n\t                  " +
                                      "AND ft3.DeletionTime IS NULL\r\n\t                  " +
                                      "AND ft3.HomeServerID = 0\r\n\t                  " +
                                      "AND RelationCode = 99 -- Controller\r\n\t                  " +
                                      "GROUP BY dr2.RelatedItemID\r\n\t                  " +
                                      $"HAVING COUNT(*) > {MAX_SUGGESTED_DOOR_COUNT}\r\n                  )";
        // Controllers come back as keys and their doors as values, in reader order; the number of
        // keys is the number of flagged controllers.
        var controllerDoorAssociations = await DatabaseHelper.ExecuteQueryAndProcess(query, ConvertResultsToControllerDoorDictionary);

        var controllerDoorDetailsDictionary = new Dictionary<string, List<string>>();

        foreach (var controller in controllerDoorAssociations.Keys)
        {
            var doorNames = controllerDoorAssociations[controller].Select(s => s.Name).ToList();
            // The key includes the door count, e.g. "Main (12 doors)", and the controller's Id
            // when another controller of that name and count is already listed.
            var key = controller.Name + " (" + doorNames.Count + " doors)";
            controllerDoorDetailsDictionary.Add(controllerDoorDetailsDictionary.ContainsKey(key) ? key + " Id " + controller.Id : key, doorNames);
        }

        // Info is set only when at least one controller is over the threshold. With no rows the
        // result keeps None, no recommendation and an empty details dictionary.
        if (controllerDoorAssociations.Count > 0)
        {
            severity = Severity.Info;
            // Counts controllers, not doors: three controllers with 12, 15 and 11 doors give a
            // flagged count of 3.
            flaggedItemCount += controllerDoorAssociations.Count;
            var recommendation = GetRecommendation();
            recommendations.Add(recommendation);
        }

        summary.Add($"Number of controllers with more than {MAX_SUGGESTED_DOOR_COUNT} doors connected:", controllerDoorAssociations.Count);
        details.Add($"Controllers with more than {MAX_SUGGESTED_DOOR_COUNT} doors:", controllerDoorDetailsDictionary);

        return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
    }

    /// <summary>
    /// Groups the rows by controller. Each row builds a new Controller, so rows for one controller
    /// share an entry only if instances built from the same values compare equal as dictionary keys
    /// under Item's equality; otherwise each row would start its own one-door list.
    /// </summary>
    private async Task<IReadOnlyDictionary<Controller, List<Door>>> ConvertResultsToControllerDoorDictionary(SqlDataReader resultsDataReader)
    {
        var ControllerDoorAssociations = new Dictionary<Controller, List<Door>>();
        if (resultsDataReader.HasRows)
        {
            while (await resultsDataReader.ReadAsync())
            {
                //Controller attributes
                var controllerName = (string)resultsDataReader[0];
                var controllerId = (int)resultsDataReader[1];
                var doorName = (string)resultsDataReader[2];
                var doorID = (int)resultsDataReader[3];
                var controller = new Controller(controllerId, controllerName);
                var door = new Door(doorID, doorName);
                // The first row for a controller creates its list and later rows append to it,
                // keeping the doors in the order the reader returns them.
                if (ControllerDoorAssociations.TryGetValue(controller, out _))
                    ControllerDoorAssociations[controller].Add(door);
                else
                {
                    var doors = new List<Door>
                    {
                            door
                    };
                    ControllerDoorAssociations.Add(controller, doors);
                }
            }
        }

        return ControllerDoorAssociations;
    }

    /// <summary>
    /// The two AppendLine calls leave a blank line between the instruction and the note that this
    /// result does not affect the score.
    /// </summary>
    private string GetRecommendation()
    {
        var recommendation = new StringBuilder();
        recommendation.Append($"Configure a maximum of {MAX_SUGGESTED_DOOR_COUNT} Doors per Controller.");
        recommendation.AppendLine();
        recommendation.AppendLine();
        recommendation.Append("Info only: Failing this test does not affect your SHC score.");

        return recommendation.ToString();
    }

    /// <summary>
    /// ToString returns only the name, which is the text shown wherever a Controller is converted
    /// to a string.
    /// </summary>
    private class Controller(int id, string name) : Item(id, name)
    {
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Only Name is read from Door, when DoTestAsync builds the lists of door names.
    /// </summary>
    private class Door(int id, string name) : Results.Item(id, name){}
}
