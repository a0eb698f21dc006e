/*
 * Reports which plug-in module each live controller of two types has configured, and flags the 4R
 * and 8R modules. One query reads each controller's ReaderVariant from Bert, and
 * ProcessControllers turns each row into a Controller. DoTestAsync then groups that list against
 * PluginModuleTypeToNameMap, where each known code has a display name and a severity. The highest
 * severity among the groups that contain controllers becomes the result.
 */
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller;

/// <summary>
///     Checks for 4R and 8R readers.
/// </summary>
[TestID("020CBBAF-A0EE-4151-87A4-24E1E389EA0D")]
internal class FourREightRModuleTest(ITestParams testParams) : Base.Test(testParams)
{
    /// <summary>
    /// Keys are compared with ReaderVariant values. A controller whose code is not in this map
    /// falls into no group, so it is left out of the summary, the details and the flagged count.
    /// </summary>
    private IReadOnlyDictionary<int, Tuple<string, Severity>> PluginModuleTypeToNameMap { get; } =
            new Dictionary<int, Tuple<string, Severity>>
            {
                    { 62, new Tuple<string, Severity>("No Module", Severity.None) },
                    { 63, new Tuple<string, Severity>("8R", Severity.Medium) },
                    { 64, new Tuple<string, Severity>("4R", Severity.Medium) },
                    { 68, new Tuple<string, Severity>("4H", Severity.None) },
                    { 69, new Tuple<string, Severity>("8H", Severity.None) }
            };

    protected override Category GetCategory()
    {
        return Category.Hardware;
    }

    public override string GetTestName()
    {
        return "4R/8R Module Test";
    }

    protected override string GetDescription()
    {
        return "Checks the Plug-in Module configured for each Controller. " +
               "If any 8R or 4R modules are found, the test is flagged with Medium Severity. Otherwise, this test is informational.";
    }

    protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
    {
        // Takes one severity per map entry, so with five entries the list holds repeats of None
        // and Medium.
        return PluginModuleTypeToNameMap.Values.Select(pair => pair.Item2).ToList();
    }

    protected override async Task<TestResult> DoTestAsync()
    {
        var flaggedItemCount = 0;
        var severity = Severity.None;
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        const string query = "SELECT ft.ID, ft.Name, b.ReaderVariant\r\n\t\t\t\t" +
                                      "FROM FTItem ft\r\n\t\t\t\t" +
                                      "INNER JOIN Bert b on b.FTItemID = ft.ID\r\n\t\t\t\t" +
                                      "INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID\r\n\t\t\t\t" +
                                      "WHERE (ft.TypeID = 117 OR ft.TypeID = 277) AND ft.DeletionTime IS NULL AND ft.HomeServerID = 0\r\n\t\t\t\t" +
                                      "ORDER BY ft.Name";
        var controllers = await DatabaseHelper.ExecuteQueryAndProcess(query, ProcessControllers);

        // Every map entry gets a summary count and a details list, even when it has zero
        // controllers, so the output always has one pair of keys for each of the five modules.
        foreach (var pluginModulePair in PluginModuleTypeToNameMap)
        {
            var controllersWithPluginModule = controllers.Where(c => c.PluginModuleType == pluginModulePair.Key).ToList();
            if (controllersWithPluginModule.Count > 0)
            {
                // Keeps the larger of the current severity and this entry's severity, using enum
                // order. For example, groups for 4H and 8R give Medium.
                severity = severity > pluginModulePair.Value.Item2 ? severity : pluginModulePair.Value.Item2;

                // Only groups above None add to the count: two 8R controllers and three 4H
                // controllers give a flagged count of 2.
                if (pluginModulePair.Value.Item2 > Severity.None) flaggedItemCount += controllersWithPluginModule.Count;
            }

            summary.Add($"Number of Controllers with {pluginModulePair.Value.Item1}", controllersWithPluginModule.Count);
            details.Add($"Controllers with {pluginModulePair.Value.Item1}", controllersWithPluginModule);
        }

        if (flaggedItemCount > 0)
            recommendations.Add(
                    "These plug-in modules support legacy reader technology and should be replaced with 8H or 4H modules when updating readers.");

        return new TestResult(flaggedItemCount, severity, recommendations, summary, details);
    }

    private async Task<IReadOnlyList<Controller>> ProcessControllers(SqlDataReader controllerDataReader)
    {
        var controllers = new List<Controller>();
        if (controllerDataReader.HasRows)
        {
            while (await controllerDataReader.ReadAsync())
            {
                //Controller attributes
                var id = (int)controllerDataReader[0];
                var name = (string)controllerDataReader[1];
                // The cast expects ReaderVariant to be a non-null int; this value is later matched
                // against the map keys.
                var pluginModuleType = (int)controllerDataReader[2];

                controllers.Add(new Controller(id, name, pluginModuleType));
            }
        }

        return controllers;
    }

    private class Controller : Item
    {
        /// <summary>
        ///     Hide the property as different readers can be on different modules.
        /// </summary>
        [JsonIgnore]
        public int PluginModuleType { get; private set; }

        public Controller(int id, string name, int pluginModuleType) : base(id, name)
        {
            PluginModuleType = pluginModuleType;
        }
    }
}
