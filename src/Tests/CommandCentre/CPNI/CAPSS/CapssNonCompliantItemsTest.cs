/*
 * Reports mobile-device and cloud items that have no deletion time and a HomeServerID of 0 by
 * running one SQL query and turning each returned row into a NonCompliantItem. Severity is High
 * when the query returns any row and None otherwise. The test only applies when some running
 * profile passes HasCapssOrAacsClass2_3, and only that filtered set is kept for the name prefix.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.CAPSS;

[TestID("76E31940-64A0-4795-AB68-AB4E61E860F2")]
class CapssNonCompliantItemsTest : CapssTestBase
{
    public CapssNonCompliantItemsTest(ITestParams testParams) : base(testParams) { }

    public override bool ContainsProfile(IEnumerable<Profile> runningProfiles)
    {
        // Unlike the base, only the filtered profiles are stored, so GetPrefixedTestName builds
        // its prefix from these profiles alone.
        RunningProfiles = runningProfiles.Where(p => p.HasCapssOrAacsClass2_3());
        return RunningProfiles.Any();
    }

    public override string GetTestProfiles
    {
        get
        {
            // Extends the base label "CAPSS" with the AacsClass2And3 description, separated by " :
            // ".
            return base.GetTestProfiles + " : " + Profile.AacsClass2And3.Description();
        }
    }


    public override string GetTestName() => GetPrefixedTestName("Cloud or mobile devices are not configured");

    protected override string GetDescription() => "Check that no mobile or cloud devices have been set up.";

    protected override Results.Category GetCategory() => Results.Category.Configuration;

    private class NonCompliantItem : Results.Item
    {
        public NonCompliantItem(int id, string name) : base(id, name)
        {

        }
    }

    /// <summary>
    /// The two enum values are written into the IN list as integers, and GenerateResults consumes
    /// the reader.
    /// </summary>
    protected override Task<TestResult> DoTestAsync() => DatabaseHelper.ExecuteQueryAndProcess<TestResult>($@"SELECT ft.ID, ft.Name
FROM FTItem ft
WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0 AND ft.TypeID in ({(int)MileVo.FTItemType.MobileDevice}, {(int)MileVo.FTItemType.Cloud})", GenerateResults);

    private async Task<TestResult> GenerateResults(SqlDataReader dataReader)
    {
        Results.Severity severity = Results.Severity.None;
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        List<NonCompliantItem> nonCompliantItems = new List<NonCompliantItem>();

        // With no rows, severity stays None, no recommendation is added and the reported count is
        // 0.
        if (dataReader.HasRows)
        {
            severity = Results.Severity.High;
            recommendations.Add($"Mobile and Cloud are not part of a Zalmelin High Security system. Cloud and mobile devices should be de-configured in the system.");
            while (await dataReader.ReadAsync())
            {
                // Column indexes follow the SELECT order: ID first, then Name.
                int id = (int)dataReader[0];
                string name = (string)dataReader[1];
                nonCompliantItems.Add(new NonCompliantItem(id, name));
            }
        }
        summary.Add("Number of non-compliant items configured", nonCompliantItems.Count);
        details.Add("Items", nonCompliantItems);
        // The first argument is the number of items found.
        return new TestResult(nonCompliantItems.Count, severity, recommendations, summary, details);
    }
}
