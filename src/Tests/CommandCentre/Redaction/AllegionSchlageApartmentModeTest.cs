/*
 * Lists Allegion Schlage doors whose DoorMode is 3, rating the result Info when any exist and None
 * otherwise. GetRunnability gates the test on a non-zero SchlageDoors licence limit and a release
 * of at least 880. DoTestAsync runs the query through DatabaseHelper.ExecuteQueryAndProcess, and
 * ProcessRedactionSettings turns the returned names into the TestResult.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Redaction
{
  [TestID("B9E0B840-0DA0-4A83-AE3B-EEC2D3FBDC67")]
  internal class AllegionSchlageApartmentModeTest : Test
  {
    public AllegionSchlageApartmentModeTest(ITestParams testParams) : base(testParams)
    {
    }

    protected override Category GetCategory()
    {
      return Category.Configuration;
    }

    /// <summary>
    /// The licence check comes first and overrides whatever the base class reports. The release
    /// check only changes a Runnable answer, so other base results pass through unchanged.
    /// </summary>
    public override TestRunnability GetRunnability()
    {
      if (LicenseHelper.GetLimit(CCLimit.SchlageDoors) == 0)
        return TestRunnability.VersionNotSupported;

      var testRunnability = base.GetRunnability();

      if (testRunnability == TestRunnability.Runnable && TestParams.Version.Release < 880)
        return TestRunnability.VersionNotSupported;

      return testRunnability;
    }

    public override string GetTestName()
    {
      return "Allegion Schlage Apartment Mode Test";
    }

    protected override string GetDescription()
    {
      return @"Checks whether any Allegion Schlage doors are in Apartment mode. If any doors are found, the test is flagged with Information Severity.";
    }

    protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
    {
      return new List<Severity> { Severity.None, Severity.Info };
    }

    protected override async Task<TestResult> DoTestAsync()
    {
      // The embedded \r\n ends the SQL line comment after sdmApartment, so the following TypeID
      // filter still applies.
      return await DatabaseHelper.ExecuteQueryAndProcess(
          "SELECT f.Name FROM SchlageDevice sd\r\nINNER JOIN FTItem f on f.ID = sd.FTItemID\r\nWHERE sd.DoorMode = 3 --sdmApartment\r\nand f.TypeID = 174 --ftitSchlageDoor",
          (reader) => ProcessRedactionSettings(reader))
        .ConfigureAwait(false);
    }

    private async Task<TestResult> ProcessRedactionSettings(SqlDataReader doorReader)
    {
      Severity severity = Severity.None;
      ICollection<string> recommendations = new List<string>();
      IDictionary<string, object> summary = new Dictionary<string, object>();
      IDictionary<string, object> details = new Dictionary<string, object>();

      List<string> doors = new List<string>();
      // Severity and the recommendation are set only when rows exist. With no rows the list stays
      // empty, the count is 0 and severity stays None.
      if (doorReader.HasRows)
      {
        while (await doorReader.ReadAsync().ConfigureAwait(false))
        {
          doors.Add((string)doorReader[0]);
        }

        severity = Severity.Info;
        recommendations.Add("Schlage doors that are in apartment mode do not follow Access Zone schedule.");
      }

      // The summary carries both the count and the door names, while the details dictionary is
      // returned empty.
      summary.Add("Number of Allegion Schlage Doors in apartment mode", doors.Count);
      summary.Add("Allegion Schlage Doors in apartment mode", doors);

      return new TestResult(doors.Count, severity, recommendations, summary, details);
    }
  }
}
