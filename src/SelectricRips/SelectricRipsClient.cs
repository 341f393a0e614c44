/*
 * Keeps one TCP connection to a radio's PEI. StartAsync loads the optional group map, connects,
 * starts a background read loop and sends the start-up AT commands. From then on the loop feeds
 * each received line to PeiProcessing and turns finished results into events. The send methods
 * write AT commands on the same stream from the caller's side, and each returns false without
 * writing when the request is for another radio. Group names for events come from the map file and
 * from the group list the radio reported, matched by SSI. SDS text is built and decoded with the
 * configured encoding, while commands travel as ASCII lines.
 */
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.Enums;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.Extensions;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.Models;
using ALVOTO.ZENMERA.TetraConnector.WELVENO;
using Microsoft.Extensions.Logging;

namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips;

/// <summary>
/// Connects to one radio's PEI over TCP, raises what it reports as events and sends it requests.
/// </summary>
public class SelectricRipsClient : IDisposable
{
    private readonly SelectricRipsSettings _settings;
    private readonly ILogger _logger;
    /// <summary>
    /// Holds parsing state from line to line, so this one instance must see every received line in
    /// order.
    /// </summary>
    private readonly PeiProcessing _peiProcessing;
    /// <summary>
    /// Encoding for SDS text in both directions; AT commands themselves are written and read as
    /// ASCII.
    /// </summary>
    private readonly Encoding _encoding;
    private readonly TcpClient _tcpClient = new();
    /// <summary>
    /// Set by StartAsync; the read loop and the send methods use it, so they work only after
    /// StartAsync.
    /// </summary>
    private NetworkStream _stream;
    /// <summary>
    /// Group names from the map file; looked up before the groups that the radio reported.
    /// </summary>
    private IReadOnlyDictionary<string, string> _groupMap = new Dictionary<string, string>();
    /// <summary>
    /// Groups from the radio's last identity answer; replaced whole each time one arrives.
    /// </summary>
    private IReadOnlyDictionary<string, string> _radioGroups = new Dictionary<string, string>();
    /// <summary>
    /// Reference of the last SDS sent; counts 1..255 and wraps.
    /// </summary>
    private int _messageReference;

    public event EventHandler<CallEventArgs> CallReceived;
    public event EventHandler<MessageEventArgs> MessageReceived;
    public event EventHandler<GroupIdentityEventArgs> GroupIdentityReceived;

    public SelectricRipsClient(SelectricRipsSettings settings, ILogger logger = null)
    {
        _settings = settings;
        _logger = logger;
        _peiProcessing = new PeiProcessing(logger);
        // An empty or missing Encoding setting falls back to ISO-8859-1.
        _encoding = Encoding.GetEncoding(string.IsNullOrEmpty(settings.Encoding) ? "ISO-8859-1" : settings.Encoding);
    }

    public async Task StartAsync(CancellationToken cancellationToken = default)
    {
        if (!string.IsNullOrEmpty(_settings.GroupMapPath))
        {
            // Keys may be full TSIs or short SSIs, since GetGroupName compares only the SSI.
            _groupMap = JsonSerializer.Deserialize<Dictionary<string, string>>(await File.ReadAllTextAsync(_settings.GroupMapPath, cancellationToken));
        }

        await _tcpClient.ConnectAsync(_settings.RemoteAddress, _settings.Port, cancellationToken);
        _stream = _tcpClient.GetStream();
        // The read loop starts before the commands below are sent, so their answers are processed
        // as they arrive; it is not awaited, and Forget logs it if it fails.
        ReadAsync().Forget(_logger);

        if (!string.IsNullOrEmpty(_settings.DefaultGroupId))
        {
            // Sent before the two queries, so the group query that follows is asked after the
            // switch.
            await SendAsync($"AT+CTGS=1,{_settings.DefaultGroupId}");
        }
        // The answers to these queries come back through the read loop as the IdentityData and
        // GroupIdentity results handled in OnResult.
        await SendAsync("AT+CNUM?");
        await SendAsync("AT+CTGS?");
    }

    public async Task<bool> SendTextMessageAsync(SendTextMessageRequest request)
    {
        // A request is taken when it names this radio, or names no radio and this radio is set for
        // outbound SDS; for example, RadioId 2 sent to radio 1 returns false and writes nothing.
        if (request.RadioId != _settings.RadioId && !(request.RadioId is null && _settings.UseForOutboundSds))
        {
            return false;
        }

        // Counts 0→1, 1→2, …, 254→255, 255→1, so the reference is never 0.
        _messageReference = _messageReference % 255 + 1;
        // SDS-TL: protocol, SDS-TRANSFER with the receipt request, message reference, text coding scheme, text.
        byte[] userData = [(byte)(request.Flash ? 0x89 : 0x82), (byte)(request.Receipt ? 0x04 : 0x00), (byte)_messageReference, 0x01, .. _encoding.GetBytes(request.Message)];

        await SendAsync($"AT+CTSDS=12,1,0,{request.Priority},{(request.Encrypt ? 1 : 0)}");
        // The length is given in bits: six bytes of user data give 48.
        await SendAsync($"AT+CMGS={request.DestinationTSI.GetTSI(_settings.DefaultMCC, _settings.DefaultMNC)},{userData.Length * 8}");
        // The user data goes as uppercase hex ended by the 0x1A character instead of a line break.
        await _stream.WriteAsync(Encoding.ASCII.GetBytes($"{Convert.ToHexString(userData)}\u001A"));
        return true;
    }

    public async Task<bool> ChangeGroupAsync(ChangeGroupRequest request)
    {
        // Unlike SendTextMessageAsync, only a request naming this radio exactly is taken.
        if (request.RadioId != _settings.RadioId)
        {
            return false;
        }

        await SendAsync($"AT+CTGS=1,{request.GroupSSI}");
        // The query makes the new group come back through the read loop and be raised as
        // GroupIdentityReceived.
        await SendAsync("AT+CTGS?");
        return true;
    }

    public void Dispose()
    {
        _tcpClient.Dispose();
    }

    private async Task SendAsync(string command)
    {
        _logger?.LogDebug("Sending {Command}", command);
        // Every command ends with CR LF.
        await _stream.WriteAsync(Encoding.ASCII.GetBytes($"{command}\r\n"));
    }

    private async Task ReadAsync()
    {
        var reader = new StreamReader(_stream, Encoding.ASCII);
        // PeiProcessing returns null until a multi-line answer is complete; the loop ends when the
        // radio closes the connection and ReadLineAsync returns null.
        while (await reader.ReadLineAsync() is { } line)
        {
            OnResult(_peiProcessing.Process(line));
        }

        _logger?.LogWarning("Radio #{RadioId} closed the connection", _settings.RadioId);
    }

    private void OnResult(PeiProcessingResult result)
    {
        // A null result, or a type with no case here, is ignored.
        switch (result?.Type)
        {
            case PeiProcessingType.Call:
                var call = result.CallData;
                CallReceived?.Invoke(this, new CallEventArgs
                {
                    RadioId = _settings.RadioId,
                    RadioName = _settings.RadioName,
                    Id = call.Id,
                    SourceTSI = call.SourceTSI,
                    SourceOPTA = call.SourceOPTA,
                    DestinationTSI = call.DestinationTSI,
                    DestinationName = GetGroupName(call.DestinationTSI),
                    TimestampStart = call.TimestampStart,
                    TimestampEnd = call.TimestampEnd,
                    Priority = call.Priority,
                    CallType = (int)call.CommsType
                });
                break;

            case PeiProcessingType.Message:
                var message = result.MessageData;
                // Timestamp is the time of receipt here, and Message is decoded from the same hex
                // that is kept as RawData.
                MessageReceived?.Invoke(this, new MessageEventArgs
                {
                    RadioId = _settings.RadioId,
                    RadioName = _settings.RadioName,
                    AirInterfaceService = message.AirInterfaceService,
                    SourceId = message.SourceId,
                    SourceType = (int)message.SourceSSIType,
                    DestinationId = message.DestinationId,
                    DestinationType = (int)message.DestinationSSIType,
                    DestinationName = GetGroupName(message.DestinationId),
                    RawData = message.UserData,
                    Message = Decode(message.UserData),
                    Timestamp = DateTime.UtcNow
                });
                break;

            case PeiProcessingType.IdentityData:
                // Only stored and logged, with no event; names given later for calls, messages and
                // groups use these groups.
                _radioGroups = result.IdentityData.Groups;
                _logger?.LogInformation("Radio #{RadioId}: ITSI {ITSI}, {Count} groups", _settings.RadioId, result.IdentityData.ITSI, _radioGroups.Count);
                break;

            case PeiProcessingType.GroupIdentity:
                var gssi = result.GroupIdentityData.GSSI;
                // GTSI expands the GSSI with the default MCC and MNC; in the tests, 1001 becomes
                // 262100100001001.
                GroupIdentityReceived?.Invoke(this, new GroupIdentityEventArgs
                {
                    RadioId = _settings.RadioId,
                    RadioName = _settings.RadioName,
                    GSSI = gssi,
                    GTSI = gssi.GetTSI(_settings.DefaultMCC, _settings.DefaultMNC),
                    GroupName = GetGroupName(gssi),
                    Timestamp = DateTime.UtcNow
                });
                break;
        }
    }

    /// <summary>
    /// Numbers meet by SSI, so "1001" and "262100100001001" name the same group.
    /// </summary>
    private string GetGroupName(string number)
    {
        // Map entries come before the radio's groups, so the map's name wins when both know a
        // group; with no match, the default pair gives null. Each call scans both lists.
        var ssi = number.GetSSI();
        return _groupMap.Concat(_radioGroups).FirstOrDefault(group => group.Key.GetSSI() == ssi).Value;
    }

    private MessageEventArgs.DecodedMessage Decode(string userData)
    {
        var data = Convert.FromHexString(userData);
        var decoded = new MessageEventArgs.DecodedMessage { ProtocolId = data[0] };
        // Any protocol not handled below, or an SDS-TL message of another type, keeps only
        // ProtocolId.
        switch (data[0])
        {
            // Text messaging with SDS-TL; only SDS-TRANSFER (message type 0) carries text.
            case 0x82 or 0x89 when data[1] >> 4 == 0:
                // The reference is the third byte as a decimal string; for example, 2A gives "42".
                decoded.MessageReference = data[2].ToString();
                // The top bit of the text coding scheme says a 3-octet time stamp follows it.
                var textStart = (data[3] & 0x80) == 0 ? 4 : 7;
                decoded.Message = _encoding.GetString(data, textStart, data.Length - textStart);
                break;

            // Simple text messaging: the coding scheme, then the text.
            case 0x02 or 0x09:
                // The text starts after the protocol byte and the coding scheme byte.
                decoded.Message = _encoding.GetString(data, 2, data.Length - 2);
                break;
        }

        return decoded;
    }
}
