/*
 * Flags with High severity the live controllers with HomeServerID 0 whose Bert row has no
 * certificate. The query is built as dynamic SQL so that the Certificate filter is added only when
 * that column exists. GenerateResults reads the data reader directly into the final TestResult,
 * which DoTestAsync returns unchanged.
 */
using System.Data.SqlClient;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller;


/// <summary>
///     Checks if any Controllers are using Legacy encryption (instead of Zalmelin encryption) for their F2F communications.
/// </summary>
[TestID("87411A9F-DB0D-4A47-B199-215B477474F2")]
internal class LegacyEncryptionTest(ITestParams testParams) : Base.Test(testParams)
{
    protected override Category GetCategory()
    {
        return Category.ExtendedUnknown;
    }

    protected override string GetDescription()
    {
        return "Checks for Controllers using legacy encryption. If any such Controllers are found, the test is flagged with High Severity.";
    }

    protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
    {
        return new List<Severity> { Severity.None, Severity.High };
    }


    protected override async Task<TestResult> DoTestAsync()
    {
        // Without a Certificate column the filter is not added, so every live Bert controller with
        // HomeServerID 0 is returned and reported. ORDER BY is appended after the optional filter
        // so that it stays the last clause.
        const string query = "DECLARE @sql varchar(max) = N'SELECT ft.ID, ft.Name, fttype.NameKeyCode\r\n\t\t\t\t\t\t\t  " +
                                      "FROM Bert b\r\n\t\t\t\t\t\t\t  " +
                                      "INNER JOIN FTItem ft on ft.ID = b.FTItemID\r\n\t\t\t\t\t\t\t  " +
                                      "INNER JOIN FTItemType fttype on fttype.ID = ft.TypeID\r\n\t\t\t\t\t\t\t  " +
                                      "WHERE ft.DeletionTime IS NULL AND ft.HomeServerID = 0'\r\n" +
                                      "IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Bert' AND COLUMN_NAME = 'Certificate')\r\n\t" +
                                      "SET @sql = @sql + N' AND b.Certificate IS NULL'\r\n" +
                                      "SET @sql = @sql + N' ORDER BY ft.Name'\r\n" +
                                      "EXEC(@sql)";
        return await DatabaseHelper.ExecuteQueryAndProcess(query, GenerateResults);
    }

    /// <summary>
    /// Severity becomes High as soon as the reader has any row, before any row is read, so one
    /// controller is enough. The recommendation list is returned empty in every case.
    /// </summary>
    private async Task<TestResult> GenerateResults(SqlDataReader legacyEncryptionDataReader)
    {
        var severity = Severity.None;
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        var legacyEncryptedControllers = new List<Controller>();

        if (legacyEncryptionDataReader.HasRows)
        {
            severity = Severity.High;
            while (await legacyEncryptionDataReader.ReadAsync())
            {
                //Controller attributes
                var id = (int)legacyEncryptionDataReader[0];
                var name = (string)legacyEncryptionDataReader[1];
                // The third column holds the type's NameKeyCode, which CCNTResourceManager turns
                // into a display name.
                var type = CCNTResourceManager.Instance.GetTypeName((int)legacyEncryptionDataReader[2]);

                legacyEncryptedControllers.Add(new Controller(id, name, type));
            }
        }

        // The flagged count equals the number of rows read, so it is zero exactly when severity
        // stays None.
        var numControllersFound = legacyEncryptedControllers.Count;

        summary.Add("Number of Legacy-encrypted Controllers", legacyEncryptedControllers.Count);
        details.Add("Legacy-encrypted Controllers", legacyEncryptedControllers);

        return new TestResult(numControllersFound, severity, recommendations, summary, details);
    }

    private class Controller(int id, string name, string type) : TypedItem(id, name, type){}
}
