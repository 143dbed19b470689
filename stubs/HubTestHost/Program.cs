// Stands in for the agent service, which is not rebuilt here: it serves the agent's two named pipes,
// one connection after another until stopped, prints what reaches it and answers.
// Each message is one frame: a 4-byte little-endian length, then that many UTF-8 bytes.
using System.IO.Pipes;
using System.Text;
using System.Text.Json;

string[] rebootRequestTypes = { "AppsToReboot", "AppsInstalled", "AppsUninstalled", "RebootNow" };

var settings = Serve("TaskSchedulerIpcProcessor", request =>
{
    using var json = JsonDocument.Parse(request);
    var requestObject = json.RootElement.GetProperty("RequestObject");
    bool isJson = requestObject.ValueKind == JsonValueKind.String && IsJson(requestObject.GetString()!);
    Console.WriteLine($"settings: IpcTypes {json.RootElement.GetProperty("IpcTypes").GetInt32()}, RequestObject {requestObject}");
    return JsonSerializer.Serialize(new { Response = isJson });
});

var reboot = Serve("d53f5389-95e0-4ebf-ab09-a0d0228d227b", request =>
{
    using var json = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(request)));
    var input = json.RootElement.GetProperty("RequestObject");
    int type = input.GetProperty("RebootRequestType").GetInt32();
    bool known = type >= 0 && type < rebootRequestTypes.Length;
    var apps = input.GetProperty("Apps");
    var appList = apps.ValueKind == JsonValueKind.Array
        ? string.Join(", ", apps.EnumerateArray().Select(app => $"{app.GetProperty("Guid")} {app.GetProperty("Name")}"))
        : string.Empty;
    Console.WriteLine($"reboot: {(known ? rebootRequestTypes[type] : type.ToString())}, apps: [{appList}], deadline: {input.GetProperty("Deadline")}, timeout: {input.GetProperty("Timeout")}");
    bool success = known && json.RootElement.GetProperty("IpcTypes").GetInt32() == 27;
    var reply = JsonSerializer.Serialize(new { Response = success ? "Success" : "Failure" });
    return Convert.ToBase64String(Encoding.UTF8.GetBytes(reply));
});

Console.WriteLine("HubTestHost ready on both pipes.");
await Task.WhenAll(settings, reboot);

static async Task Serve(string pipeName, Func<string, string> answer)
{
    while (true)
    {
        using var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1);
        await server.WaitForConnectionAsync();
        try
        {
            WriteFrame(server, answer(ReadFrame(server)));
        }
        catch (Exception ex)
        {
            Console.WriteLine($"{pipeName}: {ex.Message}");
        }
    }
}

static string ReadFrame(Stream stream)
{
    var length = new byte[4];
    stream.ReadExactly(length);
    var text = new byte[BitConverter.ToInt32(length)];
    stream.ReadExactly(text);
    return Encoding.UTF8.GetString(text);
}

static void WriteFrame(Stream stream, string text)
{
    var bytes = Encoding.UTF8.GetBytes(text);
    stream.Write(BitConverter.GetBytes(bytes.Length));
    stream.Write(bytes);
    stream.Flush();
}

static bool IsJson(string text)
{
    try
    {
        using var json = JsonDocument.Parse(text);
        return true;
    }
    catch (JsonException)
    {
        return false;
    }
}
