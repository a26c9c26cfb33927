// Stand-in for the readings server that the light sensors report to: serves each device's latest reading and status from the JSON file named by --data.
using System.Text.Json.Nodes;

var app = WebApplication.Create(args);
string data = app.Configuration["data"];

IResult Latest(string list, int device)
{
    JsonNode latest = JsonNode.Parse(File.ReadAllText(data))[list].AsArray()
        .Where(entry => (int)entry["device"] == device)
        .MaxBy(entry => (DateTime)entry["time"]);
    if (latest == null)
        return Results.NotFound();
    JsonObject reply = latest.DeepClone().AsObject();
    reply.Remove("device");
    return Results.Content(reply.ToJsonString(), "application/json");
}

app.MapGet("/api/readings/latest/{sensor:int}", (int sensor) => Latest("readings", sensor));
app.MapGet("/api/status/latest/{deviceId:int}", (int deviceId) => Latest("status", deviceId));
app.Run();
