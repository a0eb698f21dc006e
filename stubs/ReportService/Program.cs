// Stand-in for the report service that the Security Health Check uploads its results to (see
// OutputPresenter.UploadResultsPost). It is not that service: it listens at the address that
// /automation posts to, counts the test results of each posted results file by severity, answers
// with that count in the message headers the program shows, and sends a one-page PDF of the same
// count as the report the program saves.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

// Severity's names by value, as the program writes them.
string[] severityNames = ["None", "Info", "Low", "Medium", "High", "Critical"];

var app = WebApplication.CreateBuilder(args).Build();

app.MapPost("/api/shc", async (HttpRequest request, HttpResponse response) =>
{
    JsonObject posted;
    try
    {
        posted = await JsonNode.ParseAsync(request.Body) as JsonObject;
    }
    catch (JsonException)
    {
        return Results.BadRequest("The body is not JSON.");
    }

    if (posted?["content"]?["TestResults"] is not JsonArray testResults)
    {
        return Results.BadRequest("The body is not a results file: it has no content with test results.");
    }

    var counts = severityNames.Select((_, value) => testResults.Count(result => (int?)result?["Severity"] == value)).ToArray();
    var version = (string)posted["SHCUploadVersion"] ?? "not given";
    var message = $"{testResults.Count} test results received from version {version}: " +
                  string.Join(", ", severityNames.Select((name, value) => $"{name} {counts[value]}")) + ".";

    response.Headers["ShcClientMessageHeader"] = "Results received";
    response.Headers["ShcClientMessageBody"] = message;
    response.Headers["ShcClientMessageIcon"] = counts[^1] > 0 ? "Warning" : "Information";
    return Results.File(Pdf(["Security Health Check report", message]), "application/pdf", "report.pdf");
});

app.Run("http://localhost:8085");

// A PDF of one page with a line of text for each given line.
static byte[] Pdf(IEnumerable<string> lines)
{
    var text = string.Join("\n", lines.Select((line, i) =>
        $"BT /F1 11 Tf 50 {780 - i * 20} Td ({line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj ET"));
    string[] objects =
    [
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
        $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
        "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
    ];

    var pdf = new StringBuilder("%PDF-1.4\n");
    var offsets = new List<int>();
    for (var i = 0; i < objects.Length; i++)
    {
        offsets.Add(pdf.Length);
        pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
    }

    var xref = pdf.Length;
    pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
    offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
    pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
    return Encoding.ASCII.GetBytes(pdf.ToString());
}
