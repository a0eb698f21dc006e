/*
 * Finds controllers whose tamper alarms are disabled by running three database queries and merging
 * their results. The Frazzle and Bert queries return rows that SQL has already filtered, and
 * ProcessControllers maps them as they are. The SiteItem query runs only when SiteItem has a
 * ConfigurationData column; it returns every live controller of the listed types, and
 * ProcessCxxxControllers filters them by reading single bytes of each binary configuration. The
 * merged, de-duplicated list gives the flagged count, a Medium or None severity, one
 * recommendation and the summary and details entries.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller;


/// <summary>
///     Tests if Tamper alarms for any Controller have been disabled.
/// </summary>
[TestID("FE212979-4207-44CF-B2D9-1A7F7ED8CB01")]
internal class DisabledControllerTamperTest(ITestParams testParams) : Base.Test(testParams)
{
    protected override Category GetCategory()
    {
        return Category.Configuration;
    }

    /// <summary>
    /// Opts out whenever any running profile reports HasCapssOrAacs, whatever the base check would
    /// decide; only when none does is the decision left to the base class.
    /// </summary>
    public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
    {
        if (runningProfiles.Any(p => p.HasCapssOrAacs())) return false;

        return base.ContainsProfile(runningProfiles);
    }

    protected override string GetDescription()
    {
        return "Checks for Controllers whose tamper alarms have been disabled. " +
               "If any are found, the test is flagged with Medium Severity.";
    }

    protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
    {
        // Matches the two outcomes of DoTestAsync: Medium when at least one controller is found,
        // None otherwise.
        return new List<Severity> { Severity.None, Severity.Medium };
    }


    protected override async Task<TestResult> DoTestAsync()
    {
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        // The IF EXISTS guard looks in INFORMATION_SCHEMA for any column of a table named Frazzle
        // and runs the select through Exec only then. Rows are limited to items with no
        // DeletionTime and HomeServerID 0 whose Frazzle row has TamperDisabled set to a non-zero
        // value.
        const string frazzleQuery = "IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Frazzle')\r\n                " +
                                      "Exec('SELECT FTItem.ID, FTItem.Name, FTItemType.NameKeyCode FROM Frazzle\r\n                " +
                                      "INNER JOIN FTItem ON FTItem.ID = Frazzle.FTItemID\r\n                " +
                                      "INNER JOIN FTItemType ON FTItem.TypeID = FTItemType.ID\r\n                " +
                                      "WHERE FTItem.TypeID IN (152,189)" +
                                      " AND FTItem.DeletionTime IS NULL AND FTItem.HomeServerID = 0 AND Frazzle.TamperDisabled != 0\r\n" +
                                      "                ORDER BY FTItem.Name')";
        // ProcessControllers keeps every returned row, since this query already selects only
        // controllers with tamper disabled.
        var fenceControllers = await DatabaseHelper.ExecuteQueryAndProcess(frazzleQuery, ProcessControllers);

        // This guard needs the DisableFrontTamper column itself, not just the table, before the
        // select runs; a controller matches when either its front or its rear flag equals 1.
        const string bertQuery = "IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Bert' AND COLUMN_NAME = 'DisableFrontTamper')\r\n                " +
                                       "EXEC('SELECT FTItem.ID, FTItem.Name, FTItemType.NameKeyCode FROM Bert\r\n                " +
                                       "INNER JOIN FTItem ON FTItem.ID = Bert.FTItemID\r\n                " +
                                       "INNER JOIN FTItemType ON FTItem.TypeID = FTItemType.ID\r\n                " +
                                       "AND FTItem.DeletionTime IS NULL AND FTItem.HomeServerID = 0 AND (Bert.DisableFrontTamper = 1 OR Bert.DisableRearTamper = 1)\r\n                " +
                                       "ORDER BY FTItem.Name')";
        var bertControllers = await DatabaseHelper.ExecuteQueryAndProcess(bertQuery, ProcessControllers);

        List<Controller> disabledTamperControllers;
        // SiteItem controllers are checked only when the ConfigurationData column exists; without
        // it the result is built from the Frazzle and Bert lists alone.
        if (await DatabaseHelper.IsValidColumn("SiteItem", "ConfigurationData"))
        {
            // Unlike the other two queries, this one has no tamper condition in SQL: it returns
            // the configuration blob of every live controller of the listed types, and
            // ProcessCxxxControllers does the filtering.
            const string siteItemQuery = "SELECT FTItem.ID, FTItem.Name, FTItemType.NameKeyCode, SiteItem.ConfigurationData FROM SiteItem\r\n                    " +
                                           "INNER JOIN FTItem ON FTItem.ID = SiteItem.FTItemID\r\n                    " +
                                           "INNER JOIN FTItemType ON FTItem.TypeID = FTItemType.ID\r\n                    " +
                                           "WHERE FTItem.TypeID IN (5,68,91,117)" +
                                           " AND FTItem.DeletionTime IS NULL AND FTItem.HomeServerID = 0\r\n                    " +
                                           "ORDER BY FTItem.Name";
            var cxxxControllers = await DatabaseHelper.ExecuteQueryAndProcess(siteItemQuery, ProcessCxxxControllers);
            // Distinct removes entries that compare equal under the equality Controller inherits
            // from TypedItem, so a controller returned by more than one query is listed once when
            // those instances compare equal.
            disabledTamperControllers =
                    cxxxControllers.Concat(fenceControllers).Concat(bertControllers)
                        .Distinct().ToList();
        }
        else
        {
            disabledTamperControllers =
                    fenceControllers.Concat(bertControllers)
                        .Distinct().ToList();
        }

        var numControllersFound = disabledTamperControllers.Count;

        // A single controller is enough for Medium; a larger number does not raise the severity
        // further.
        var severity = disabledTamperControllers.Any() ? Severity.Medium : Severity.None;

        if (numControllersFound > 0) recommendations.Add("Enable tamper alarms on Controllers.");

        summary.Add("Number of Controllers whose tamper alarms have been disabled", disabledTamperControllers.Count);
        details.Add("Controllers whose tamper alarms have been disabled", disabledTamperControllers);

        return new TestResult(numControllersFound, severity, recommendations, summary, details);
    }

    /// <summary>
    /// Reads the fourth column as a byte array and decides each row from single bytes at fixed
    /// offsets, all shifted by dataStartIndex.
    /// </summary>
    private async Task<IReadOnlyList<Controller>> ProcessCxxxControllers(SqlDataReader controllerReader)
    {
        //The SiteItem table has a different data layout between 8.00 and 7.90
        //This is to identify the index offset between these two versions
        //Note: as of 8.90 & platform 9.20 Access Control Controllers do not use SiteItem Config and all its older variations
        int dataStartIndex = 0;
        // For releases below 720 every offset moves up by 4. For example, the tamper byte is read
        // at index 52 instead of 48, and the four flag bytes at 69 to 72 instead of 65 to 68.
        if (TestParams.Version.Release < 720) dataStartIndex = 4;

        var controllers = new List<Controller>();

        if (controllerReader.HasRows)
        {
            while (await controllerReader.ReadAsync())
            {
                //Controller attributes
                var id = (int)controllerReader[0];
                var name = (string)controllerReader[1];
                var type = CCNTResourceManager.Instance.GetTypeName((int)controllerReader[2]);

                // The cast expects a non-null blob at least 69 + dataStartIndex bytes long. A
                // DBNull value or a shorter array throws rather than skipping the row.
                var binaryConfig = (byte[])controllerReader[3];

                var tamperDisabled = binaryConfig[48 + dataStartIndex] != 0;
                var intrusionDetectionEnabled = binaryConfig[65 + dataStartIndex] != 0 ||
                                                binaryConfig[66 + dataStartIndex] != 0 ||
                                                binaryConfig[67 + dataStartIndex] != 0 ||
                                                binaryConfig[68 + dataStartIndex] != 0;

                // Either condition on its own adds the controller: a non-zero tamper byte, or any
                // one of the four following bytes being non-zero.
                if (tamperDisabled || intrusionDetectionEnabled) controllers.Add(new Controller(id, name, type));
            }
        }

        return controllers;
    }

    /// <summary>
    /// Maps each row's ID, name and type code to a Controller with no further filtering. The type
    /// code goes through CCNTResourceManager to get a display name. Both the Frazzle and the Bert
    /// queries use this method.
    /// </summary>
    private async Task<IReadOnlyList<Controller>> ProcessControllers(SqlDataReader controllerReader)
    {
        var controllers = new List<Controller>();

        if (controllerReader.HasRows)
        {
            while (await controllerReader.ReadAsync())
            {
                //Controller attributes
                var id = (int)controllerReader[0];
                var name = (string)controllerReader[1];
                var type = CCNTResourceManager.Instance.GetTypeName((int)controllerReader[2]);

                controllers.Add(new Controller(id, name, type));
            }
        }

        return controllers;
    }

    /// <summary>
    /// Adds nothing to TypedItem; it only gives this test's results their own type.
    /// </summary>
    private class Controller(int id, string name, string type) : TypedItem(id, name, type){}
}
