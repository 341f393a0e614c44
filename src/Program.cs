/*
 * Runs the connector as a console tool. It starts one client per radio listed in the JSON settings
 * file named by the first argument. It prints each call, message and group event as a line of
 * JSON, then reads typed requests from standard input until input ends. Each request is offered to
 * every started radio, and the tool prints which radios took it. A radio that fails to start, or a
 * request that fails, is logged and the loop goes on.
 */
using System.Text.Json;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips;
using ALVOTO.ZENMERA.TetraConnector.WELVENO;
using Microsoft.Extensions.Logging;

using var loggerFactory = LoggerFactory.Create(builder => builder.AddConsole());
var logger = loggerFactory.CreateLogger("TetraConnector");

var radios = new List<(SelectricRipsSettings Settings, SelectricRipsClient Client)>();
// args[0] must name a file holding a JSON array of settings, one element per radio; with no
// argument the indexer throws before any radio starts.
foreach (var settings in JsonSerializer.Deserialize<SelectricRipsSettings[]>(File.ReadAllText(args[0])))
{
    logger.LogInformation("Radio {Settings}", settings);
    // Each radio starts on its own, so one that cannot connect is logged in the catch and left out
    // of radios, while the rest still start.
    try
    {
        var client = new SelectricRipsClient(settings, loggerFactory.CreateLogger($"Radio {settings.RadioId}"));
        client.CallReceived += (_, e) => Console.WriteLine($"call {JsonSerializer.Serialize(e)}");
        client.MessageReceived += (_, e) => Console.WriteLine($"message {JsonSerializer.Serialize(e)}");
        client.GroupIdentityReceived += (_, e) => Console.WriteLine($"group {JsonSerializer.Serialize(e)}");
        await client.StartAsync();
        // Added only after StartAsync succeeds, so requests below go only to radios that
        // connected.
        radios.Add((settings, client));
    }
    catch (Exception ex)
    {
        logger.LogError("Radio #{RadioId}: {Message}", settings.RadioId, ex.GetRecursiveMessage());
    }
}

// Typed requests: "sds <json of a SendTextMessageRequest>" or "group <json of a ChangeGroupRequest>".
while (Console.ReadLine() is { } line)
{
    try
    {
        // Splitting at the first space only keeps the JSON whole even when it contains spaces; a
        // line with no space makes parts[1] throw, and the catch logs it.
        var parts = line.Split(' ', 2);
        object request = parts[0] switch
        {
            "sds" => JsonSerializer.Deserialize<SendTextMessageRequest>(parts[1]),
            "group" => JsonSerializer.Deserialize<ChangeGroupRequest>(parts[1]),
            _ => throw new InvalidOperationException($"Unknown request '{parts[0]}': type sds <json> or group <json>")
        };

        // Every radio is asked in turn, one after another, and more than one may take the same
        // request.
        var takers = new List<int>();
        foreach (var (settings, client) in radios)
        {
            if (request is SendTextMessageRequest sds ? await client.SendTextMessageAsync(sds) : await client.ChangeGroupAsync((ChangeGroupRequest)request))
            {
                takers.Add(settings.RadioId);
            }
        }

        // With radios 1 and 3 taking an SDS this prints "sds taken by radio #1, #3".
        Console.WriteLine(takers.Count > 0 ? $"{parts[0]} taken by radio #{string.Join(", #", takers)}" : $"{parts[0]} taken by no radio");
    }
    catch (Exception ex)
    {
        logger.LogError("Request '{Line}': {Message}", line, ex.GetRecursiveMessage());
    }
}
