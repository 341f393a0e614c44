// Stand-in for the radio gateway (a TETRA radio's PEI reached over TCP), not a real radio: it keeps a radio's
// identity, groups and selected group, answers the connector's commands, and sends each typed line to it.
// Run: dotnet run stubs/PeiRadio.cs -- <port> <ITSI> <radio name> <gssi>=<group name>...
#:property Nullable=disable
using System.Net;
using System.Net.Sockets;
using System.Text;

var port = int.Parse(args[0]);
var itsi = args[1];
var radioName = args[2];
var groups = args[3..].Select(arg => arg.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
var selected = groups.Keys.First();
var sync = new object();
NetworkStream stream = null;

void Send(params string[] lines)
{
    lock (sync)
    {
        stream?.Write(Encoding.ASCII.GetBytes(string.Concat(lines.Select(line => $"{line}\r\n"))));
    }
}

// Typed lines play what the radio reports: calls, SDS and the like.
_ = Task.Run(() =>
{
    while (Console.ReadLine() is { } line)
    {
        Send(line);
    }
});

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"Radio {itsi} ({radioName}) listening on 127.0.0.1:{port}, groups {string.Join(", ", groups)}");
while (true)
{
    using var connection = await listener.AcceptTcpClientAsync();
    stream = connection.GetStream();
    Console.WriteLine("Connected");
    try
    {
        while (await ReadUntilAsync(stream, (byte)'\n') is { } command)
        {
            Console.WriteLine($"> {command}");
            if (command == "AT+CNUM?")
            {
                Send([$"+CNUM: 0,{itsi},{radioName}", .. groups.Select(group => $"1,{group.Key},{group.Value}"), "OK"]);
            }
            else if (command == "AT+CTGS?")
            {
                Send($"+CTGS: 1,{selected}", "OK");
            }
            else if (command.StartsWith("AT+CTGS=1,"))
            {
                var gssi = command["AT+CTGS=1,".Length..];
                if (groups.ContainsKey(gssi))
                {
                    selected = gssi;
                    Send("OK");
                }
                else
                {
                    Send("+CME ERROR: 21");
                }
            }
            else if (command.StartsWith("AT+CTSDS="))
            {
                Send("OK");
            }
            else if (command.StartsWith("AT+CMGS="))
            {
                var parts = command["AT+CMGS=".Length..].Split(',');
                var data = await ReadUntilAsync(stream, 0x1A);
                Console.WriteLine($"SDS to {parts[0]}: {data}");
                if (data?.Length * 4 == int.Parse(parts[1]))
                {
                    Send("+CMGS: 0", "OK");
                }
                else
                {
                    Send("+CME ERROR: 32");
                }
            }
            else
            {
                Send("+CME ERROR: 4");
            }
        }
    }
    catch (IOException)
    {
    }

    lock (sync)
    {
        stream = null;
    }
    Console.WriteLine("Disconnected");
}

// Reads up to the end byte; line ends are trimmed. Null when the connection closes first.
static async Task<string> ReadUntilAsync(Stream stream, byte end)
{
    var text = new StringBuilder();
    var buffer = new byte[1];
    while (await stream.ReadAsync(buffer) == 1)
    {
        if (buffer[0] == end)
        {
            return text.ToString().Trim('\r', '\n');
        }
        text.Append((char)buffer[0]);
    }

    return null;
}
