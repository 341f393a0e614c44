/*
 * Tests SelectricRipsClient against a fake radio. A loopback listener accepts the client's
 * connection, the test reads the commands the client writes, and it answers with PEI lines written
 * back. Events raised on the client's read task are queued, and NextEvent waits for them with a
 * time limit. StartAsync must run first in every test. Dispose closes both ends, stops the
 * listener and deletes the temporary group map.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips;
using Microsoft.Extensions.Logging;

namespace ALVOTO.ZENMERA.TetraConnector.Tests;

/// <summary>
/// Each test plays the radio on a listener at 127.0.0.1 that the client connects to.
/// </summary>
public class SelectricRipsClientTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port, which is read back from LocalEndpoint when the
    /// client is built.
    /// </summary>
    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
    private readonly string _groupMapPath = Path.GetTempFileName();
    /// <summary>
    /// Events are raised on the client's read task, so a thread-safe collection hands them to the
    /// test thread.
    /// </summary>
    private readonly BlockingCollection<EventArgs> _events = [];
    private readonly RecordingLogger _logger = new();
    private SelectricRipsClient _client;
    private TcpClient _radio;
    private StreamReader _fromClient;

    /// <summary>
    /// Starts the client and returns the commands that it sent on start.
    /// </summary>
    private async Task<string[]> StartAsync()
    {
        // The map names group 1001 by its full TSI while the radio reports it as 1001, which
        // checks matching by SSI.
        File.WriteAllText(_groupMapPath, """{ "262100100001001": "Map Alpha" }""");
        _listener.Start();
        _client = new SelectricRipsClient(new SelectricRipsSettings
        {
            RemoteAddress = "127.0.0.1",
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port,
            RadioId = 1,
            RadioName = "Radio 1",
            UseForOutboundSds = true,
            DefaultGroupId = "1001",
            GroupMapPath = _groupMapPath
        }, _logger);
        _client.CallReceived += (_, e) => _events.Add(e);
        _client.MessageReceived += (_, e) => _events.Add(e);
        _client.GroupIdentityReceived += (_, e) => _events.Add(e);

        // The accept starts before the client connects; StartAsync returns after writing its start
        // commands, which are then read back as three lines.
        var accept = _listener.AcceptTcpClientAsync();
        await _client.StartAsync();
        _radio = await accept;
        _fromClient = new StreamReader(_radio.GetStream(), Encoding.ASCII);
        return [await _fromClient.ReadLineAsync(), await _fromClient.ReadLineAsync(), await _fromClient.ReadLineAsync()];
    }

    /// <summary>
    /// All lines go out in one write, each ending in CR LF, so the client may receive them together
    /// and must split them itself.
    /// </summary>
    private Task AnswerAsync(params string[] lines) =>
        _radio.GetStream().WriteAsync(Encoding.ASCII.GetBytes(string.Concat(lines.Select(line => $"{line}\r\n")))).AsTask();

    private T NextEvent<T>()
    {
        // Fails after five seconds if the read task raised nothing.
        Assert.True(_events.TryTake(out var e, TimeSpan.FromSeconds(5)), "no event");
        return Assert.IsType<T>(e);
    }

    [Fact]
    public async Task StartSendsItsCommandsAndGroupAnswersAreNamedFromMapThenRadio()
    {
        Assert.Equal(["AT+CTGS=1,1001", "AT+CNUM?", "AT+CTGS?"], await StartAsync());

        // The identity list is sent before the group answer, so the radio's names are known when
        // the group is named.
        await AnswerAsync("+CNUM: 0,262100100001234,Radio", "1,1001,Radio Alpha", "1,1002,Radio Bravo", "OK", "+CTGS: 1,1001", "OK");
        var group = NextEvent<GroupIdentityEventArgs>();
        // Map Alpha wins over Radio Alpha because map entries are searched first.
        Assert.Equal((1, "Radio 1", "1001", "262100100001001", "Map Alpha"), (group.RadioId, group.RadioName, group.GSSI, group.GTSI, group.GroupName));

        await AnswerAsync("+CTGS: 1,1002", "OK");
        // Group 1002 is only in the radio's list.
        Assert.Equal("Radio Bravo", NextEvent<GroupIdentityEventArgs>().GroupName);
    }

    [Fact]
    public async Task CallIsRaisedOnReportAndOnRelease()
    {
        await StartAsync();

        // The OPTA line completes the report, so the call event is raised with no end time yet.
        await AnswerAsync("+CTICN: 7,0,0,0,1234,1,1,0,1,0,1,1001,2", "+CSPBTOPTA: 7,0,OPTA-7");
        var report = NextEvent<CallEventArgs>();
        Assert.Equal(("7", "1234", "OPTA-7", "1001", "Map Alpha", 1, (short)2), (report.Id, report.SourceTSI, report.SourceOPTA, report.DestinationTSI, report.DestinationName, report.CallType, report.Priority));
        Assert.Null(report.TimestampEnd);

        await AnswerAsync("+CTCR: 7,1");
        var release = NextEvent<CallEventArgs>();
        Assert.Equal(("7", "Map Alpha"), (release.Id, release.DestinationName));
        Assert.NotNull(release.TimestampEnd);
    }

    /// <summary>
    /// The cases are: SDS-TL with reference 42; SDS-TL whose coding scheme 81 adds a time stamp;
    /// simple text; SDS-TL of a non-transfer type, which has no text; and protocol 0A, which Decode
    /// does not handle, so only the protocol id is set.
    /// </summary>
    [Theory]
    [InlineData("82002A0148E9", 0x82, "42", "Hé")]
    [InlineData("890007811234564869", 0x89, "7", "Hi")]
    [InlineData("02014869", 0x02, null, "Hi")]
    [InlineData("8210002A", 0x82, null, null)]
    [InlineData("0A014869", 0x0A, null, null)]
    public async Task SdsOverTwoBodyLinesIsRaisedWithItsDecodedText(string hex, int protocolId, string messageReference, string text)
    {
        await StartAsync();

        // The header length is four bits per hex digit, and the body is split after four digits to
        // check that the lines are joined.
        await AnswerAsync($"+CTSDSR: 12,1234,1,1001,0,{hex.Length * 4}", hex[..4], hex[4..]);
        var message = NextEvent<MessageEventArgs>();
        Assert.Equal((12, "1234", 1, "1001", "Map Alpha", hex), (message.AirInterfaceService, message.SourceId, message.SourceType, message.DestinationId, message.DestinationName, message.RawData));
        Assert.Equal((protocolId, messageReference, text), (message.Message.ProtocolId, message.Message.MessageReference, message.Message.Message));
    }

    [Fact]
    public async Task SendTextMessageWritesTheSdsOnlyForThisRadio()
    {
        await StartAsync();

        // The request for radio 2 is refused without writing, so the first line read belongs to
        // the second request, which is taken with no RadioId because UseForOutboundSds is set.
        Assert.False(await _client.SendTextMessageAsync(new SendTextMessageRequest { RadioId = 2, DestinationTSI = "2001", Message = "No" }));
        Assert.True(await _client.SendTextMessageAsync(new SendTextMessageRequest { DestinationTSI = "2001", Message = "Hi", Receipt = true, Encrypt = true, Priority = 3 }));

        Assert.Equal("AT+CTSDS=12,1,0,3,1", await _fromClient.ReadLineAsync());
        Assert.Equal("AT+CMGS=262100100002001,48", await _fromClient.ReadLineAsync());
        // The user data ends with the 0x1A character and no line break, so thirteen characters are
        // read as a block: twelve hex digits and the terminator.
        var data = new char[13];
        await _fromClient.ReadBlockAsync(data);
        Assert.Equal("820401014869\u001A", new string(data));
    }

    [Fact]
    public async Task ChangeGroupWritesTheChangeAndTheQueryOnlyForThisRadio()
    {
        await StartAsync();

        // The refused request writes nothing, so the next two lines come from the accepted one.
        Assert.False(await _client.ChangeGroupAsync(new ChangeGroupRequest { RadioId = 2, GroupSSI = "1003" }));
        Assert.True(await _client.ChangeGroupAsync(new ChangeGroupRequest { RadioId = 1, GroupSSI = "1002" }));

        Assert.Equal("AT+CTGS=1,1002", await _fromClient.ReadLineAsync());
        Assert.Equal("AT+CTGS?", await _fromClient.ReadLineAsync());
    }

    [Fact]
    public async Task ClosedConnectionIsLoggedAsWarning()
    {
        await StartAsync();

        // Closing the radio end makes the client's ReadLineAsync return null, and its loop then
        // logs the warning.
        _radio.Dispose();

        // Entries is read under a lock because the warning is added from the client's read task.
        Assert.True(SpinWait.SpinUntil(() => { lock (_logger.Entries) return _logger.Entries.Any(e => e.Level == LogLevel.Warning); }, 5000));
    }

    public void Dispose()
    {
        _client?.Dispose();
        _radio?.Dispose();
        _listener.Stop();
        File.Delete(_groupMapPath);
    }
}
