/*
 * Builds a results file holding content and a placeholder signature, then turns it into the lite
 * file. The lite file drops Details nodes and device Name properties but keeps the Ids and the
 * nesting, and it carries a new signature that ValidateOldSignature accepts until the content
 * changes.
 */
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using Xunit;
using Zalmelin.Security.SecurityHealthCheck.Results;

namespace SecurityHealthCheck.UnitTests;

public class ResultsOutputTests
{
    private const string Content = """
        {
          "TestResults": [ { "Severity": 4, "Details": { "Operator": 3 } } ],
          "DeviceTree": [ { "Id": 1, "Name": "Controller", "Child Devices": [ { "Id": 2, "Name": "Reader" } ] } ]
        }
        """;

    [Fact]
    public void LiteFileDropsDetailsAndNamesAndIsSignedAgain()
    {
        // The placeholder signature is not checked on the way in, since
        // RemoveDetailsNodesAndDeviceNames is expected to succeed with it.
        var file = new JObject(new JProperty(ResultsOutput.ContentKey, JObject.Parse(Content)), new JProperty(ResultsOutput.SignatureKey, "old"));

        var lite = JObject.Parse(ResultsOutput.RemoveDetailsNodesAndDeviceNames(file));

        var content = lite[ResultsOutput.ContentKey];
        Assert.Null(content["TestResults"][0]["Details"]);
        Assert.DoesNotContain("Name", content.ToString());
        Assert.Equal(2, (int)content["DeviceTree"][0]["Child Devices"][0]["Id"]);
        // Nothing is returned to assert on; validation passes by not throwing.
        ResultsOutput.ValidateOldSignature(content.ToString(), (string)lite[ResultsOutput.SignatureKey]);
    }

    [Fact]
    public void ChangedContentFailsTheSignature()
    {
        var file = new JObject(new JProperty(ResultsOutput.ContentKey, JObject.Parse(Content)), new JProperty(ResultsOutput.SignatureKey, "old"));
        var lite = JObject.Parse(ResultsOutput.RemoveDetailsNodesAndDeviceNames(file));
        var signature = (string)lite[ResultsOutput.SignatureKey];

        // Changing Severity from 4 to 0 after signing is the only edit.
        lite[ResultsOutput.ContentKey]["TestResults"][0]["Severity"] = 0;

        // Both the signed text and the checked text come from JToken.ToString, so they differ only
        // by that edit.
        Assert.Throws<CryptographicException>(() => ResultsOutput.ValidateOldSignature(lite[ResultsOutput.ContentKey].ToString(), signature));
    }
}
