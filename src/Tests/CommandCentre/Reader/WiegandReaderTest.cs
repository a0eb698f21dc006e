/*
 * Reports Wiegand-technology devices found by two queries: reader items of two type IDs with their
 * parent device's type, and GBUS URIs of one URI type. DoTestAsync feeds each query to its row
 * processor through DatabaseHelper.ExecuteQueryAndProcess. GenerateResults then merges both lists
 * into one TestResult whose count is their combined size. Readers under a parent of type
 * HbusWiegandParentTypeId rate Info and all others High. The overall severity drops to Info only
 * when every reader has that parent and no GBUS URI was found.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Reader
{
  [TestID("0C6CCA68-1E1B-499C-8D36-5DE1642AEFC7")]
  internal class WiegandReaderTest : Base.Test
  {
    private const int HbusWiegandParentTypeId = 171;

    public WiegandReaderTest(ITestParams testParams) : base(testParams)
    {
    }

    protected override Category GetCategory()
    {
      return Category.Hardware;
    }

    protected override string GetDescription()
    {
      return
        "Checks for the use of Wiegand readers. " +
        "If any such readers are found, the test is flagged with High Severity. " +
        "If the reader has an HBUS Wiegand Module attached, the test is flagged with Info Severity. ";
    }

    protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
    {
      return new List<Severity> { Severity.None, Severity.Info, Severity.High };
    }

    protected override async Task<TestResult> DoTestAsync()
    {
      // The LEFT JOIN keeps readers that have no parent device, and their parent TypeID comes back
      // null.
      ICollection<WiegandReader> wiegandReaders = await DatabaseHelper.ExecuteQueryAndProcess(@"
SELECT ft.ID, ft.Name, fttype.NameKeyCode, parent.TypeID
FROM 
    FTItem ft
    INNER JOIN FTItemType fttype ON fttype.ID = ft.TypeID
    INNER JOIN FieldDevice fd ON fd.FTItemID = ft.ID
    LEFT JOIN FTItem parent ON parent.ID = fd.ParentDeviceID
WHERE 
    ft.TypeID IN 
        (25, --ftitThirdPartyReader
        102) --ftitMorphoReader
    AND ft.DeletionTime IS NULL 
    AND ft.HomeServerID = 0
ORDER BY 
    ft.Name",
        async (SqlDataReader readersDataReader) => await ProcessReaders(readersDataReader)).ConfigureAwait(false);

      // Only URIs whose item is also a field device, is not deleted and has HomeServerID 0 are
      // returned.
      ICollection<WiegandGbusUri> wiegandGbusUris = await DatabaseHelper.ExecuteQueryAndProcess(@"
SELECT g.FTItemID, ft.Name, g.GbusUriType
FROM GBusURI g
    INNER JOIN FTItem ft ON ft.ID = g.FTItemID
    INNER JOIN FieldDevice fd ON fd.FTItemID = g.FTItemID
WHERE
    g.GbusUriType = 1 --gutWIEGAND
    AND ft.DeletionTime IS NULL 
    AND ft.HomeServerID = 0
ORDER BY 
    ft.Name",
        async (SqlDataReader gbusDataReader) => await ProcessGbusUris(gbusDataReader)).ConfigureAwait(false);

      return GenerateResults(wiegandReaders, wiegandGbusUris);
    }

    private TestResult GenerateResults(
      ICollection<WiegandReader> wiegandReaders, ICollection<WiegandGbusUri> wiegandGbusUris)
    {
      Severity severity = Severity.None;
      ICollection<string> recommendations = new List<string>();
      IDictionary<string, object> summary = new Dictionary<string, object>();
      IDictionary<string, object> detail = new Dictionary<string, object>();

      // Worked cases: three readers all under parent type 171 with no URIs give count 3 and Info,
      // and adding one URI makes the result High. No readers with one URI is also High. Nothing
      // found leaves None with no recommendation.
      int wiegandCount = wiegandReaders.Count + wiegandGbusUris.Count;
      if (wiegandCount > 0)
      {
        severity = Severity.High;

        // Comparing the match count with the full reader count requires every reader to sit under
        // that parent type. An empty reader list passes this test, which leaves the URI check to
        // decide.
        if (wiegandReaders.Where(reader => reader.ParentTypeId == HbusWiegandParentTypeId)
              .Count() == wiegandReaders.Count &&
            !wiegandGbusUris.Any())
        {
          severity = Severity.Info;
        }

        recommendations.Add(
          "If possible, replace with a HBUS or an OSDP reader. Alternatively, use an HBUS Wiegand Module within the " +
          "same tamper environment as the reader.");
      }

      summary.Add("Number of Readers with Wiegand technology", wiegandReaders.Count);
      summary.Add("Number of GBUS URIs with Wiegand technology", wiegandGbusUris.Count);

      detail.Add("Readers with Wiegand technology", wiegandReaders);
      detail.Add("GBUS URIs with Wiegand technology", wiegandGbusUris);

      return new TestResult(wiegandCount, severity, recommendations, summary, detail);
    }

    private async Task<ICollection<WiegandReader>> ProcessReaders(SqlDataReader readersDataReader)
    {
      List<WiegandReader> wiegandReaders = new List<WiegandReader>();

      if (readersDataReader.HasRows)
      {
        while (await readersDataReader.ReadAsync().ConfigureAwait(false))
        {
          int id = (int)readersDataReader[0];
          string name = (string)readersDataReader[1];
          string type = CCNTResourceManager.Instance.GetTypeName((int)readersDataReader[2]);
          // A missing parent becomes 0, which never equals HbusWiegandParentTypeId, so such
          // readers rate High.
          int parentType = readersDataReader.IsDBNull(3) ? 0 : (int)readersDataReader[3];
          Severity severity = (parentType == HbusWiegandParentTypeId)
            ? Severity.Info
            : Severity.High;

          wiegandReaders.Add(new WiegandReader(id, name, type, parentType, severity));
        }
      }

      // OrderByDescending is a stable sort, so readers of equal severity keep the query's name
      // order.
      return wiegandReaders
        .OrderByDescending((WiegandReader w) => w.Severity)
        .ToList();
    }

    private async Task<ICollection<WiegandGbusUri>> ProcessGbusUris(SqlDataReader gbusDataReader)
    {
      ICollection<WiegandGbusUri> wiegandGbusUris = new List<WiegandGbusUri>();

      if (gbusDataReader.HasRows)
      {
        while (await gbusDataReader.ReadAsync().ConfigureAwait(false))
        {
          int id = (int)gbusDataReader[0];
          string name = (string)gbusDataReader[1];

          wiegandGbusUris.Add(new WiegandGbusUri(id, name));
        }
      }

      return wiegandGbusUris;
    }

    /// <summary>
    /// The JsonProperty orders put Severity, Id, Name and Type in that sequence. ParentTypeId is
    /// left out of JSON and only drives the severity checks.
    /// </summary>
    private class WiegandReader
    {
      [JsonProperty(Order = 0)]
      public Severity Severity { get; }

      [JsonProperty(Order = 1)]
      public int Id { get; }

      [JsonProperty(Order = 2)]
      public string Name { get; }

      [JsonProperty(Order = 3)]
      public string Type { get; }

      [JsonIgnore]
      public int ParentTypeId { get; set; }

      public WiegandReader(int id, string name, string type, int parentTypeId, Severity severity)
      {
        Id = id;
        Name = name;
        Type = type;
        ParentTypeId = parentTypeId;
        Severity = severity;
      }
    }

    private class WiegandGbusUri : Item
    {
      public WiegandGbusUri(int id, string name) : base(id, name)
      {
      }
    }
  }
}
