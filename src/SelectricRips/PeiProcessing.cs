/*
 * Parses PEI output one line at a time and turns selected lines into typed results. Lines starting
 * with "+" are responses or unsolicited reports. Call reports update a per-call record keyed by
 * call id, and an SDS, CNUM or CTGS header names a pending multi-line response in the command
 * buffer. Lines without "+" are payload for that pending response and collect in the line buffer
 * until it completes. At that point a result is returned and both buffers are reset. State carries
 * across calls, so lines must be fed to one instance in the order they arrived.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.Enums;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.Models;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.PEI;
using Microsoft.Extensions.Logging;

namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips;

internal class PeiProcessing
{
    /// <summary>
    /// Optional; every log call uses ?., so a null logger just turns logging off.
    /// </summary>
    private readonly ILogger _logger;

    /// <summary>
    /// Payload lines for the response named in _commandBuffer. For CNUM and CTGS, the header's own
    /// content is stored here as the first row.
    /// </summary>
    private readonly List<string> _lineBuffer = [];
    /// <summary>
    /// Calls in progress, keyed by the call id from +CTICN. An entry leaves only when a matching
    /// +CTCR arrives.
    /// </summary>
    private readonly Dictionary<string, CallData> _callData = [];
    /// <summary>
    /// Header of the multi-line response being collected. When null or empty, payload lines are
    /// dropped.
    /// </summary>
    private string _commandBuffer;

    public PeiProcessing(ILogger logger = null)
    {
        _logger = logger;
    }

    /// <summary>
    /// Returns null for most lines. A result comes back only on +CSPBTOPTA or +CTCR for a known
    /// call, a completed SDS, or the OK that ends a CNUM or CTGS listing.
    /// </summary>
    public PeiProcessingResult Process(string line)
    {
        _logger?.LogTrace("RAW PEI: {Line}", line);

        if (string.IsNullOrWhiteSpace(line))
        {
            return null;
        }

        // Echoed commands do not start with "+", so without this return they would reach the
        // payload branch and could be appended to a pending response.
        if (line.StartsWith("AT+")) // Commands
        {
            // Ignored for now
            return null;
        }

        // The prefix checks below are separate ifs rather than else-ifs. A line that matches none
        // of them falls through to the final return null.
        if (line.StartsWith("+")) // Responses & URCs
        {
            // Takes the text after the last colon, e.g. "+CME ERROR: 35" gives " 35", which
            // int.TryParse accepts despite the leading space.
            if (line.StartsWith("+CME") && int.TryParse(line.Split(':').Last(), out int code))
            {
                // Casting accepts any int, so Enum.IsDefined decides whether a description can be
                // looked up or only the number is logged.
                var extErrorCode = (ExtendedErrorReportCode)code;
                if (Enum.IsDefined(extErrorCode))
                {
                    _logger?.LogError("PEI Error {Code}: {Message}", code, GetDescription(extErrorCode));
                }
                else
                {
                    _logger?.LogError("PEI Error {Code}", code);
                }
            }

            // Header only; the SDS payload follows on later lines. A new header drops the lines
            // still buffered for an unfinished earlier response.
            if (line.StartsWith("+CTSDSR")) // SDS transfer, Part 1
            {
                _commandBuffer = line;
                _lineBuffer.Clear();
            }

            if (line.StartsWith("+CNUM")) // ITSI
            {
                _commandBuffer = line; // may be empty
                // Keeps the header's content as the first row, e.g. "+CNUM: 0,1234,x" is stored as
                // "0,1234,x".
                _lineBuffer.Add(line.Replace("+CNUM:", "").TrimStart());
            }

            if (line.StartsWith("+CTGS")) // Current selected talk group
            {
                _commandBuffer = line; // may be empty
                _lineBuffer.Add(line.Replace("+CTGS:", "").TrimStart());
            }

            // Call handling
            if (line.StartsWith("+CTICN")) // Incoming call
            {
                // Fields 0 to 12 are read by fixed position. Fewer fields throw
                // IndexOutOfRangeException, and non-numeric values in the parsed slots throw
                // FormatException out of Process.
                string[] parts = line.Replace("+CTICN:", "").TrimStart().Split(',');

                var data = new CallData
                {
                    Id = parts[0],
                    Status = (CallData.CallStatus)int.Parse(parts[1]),
                    AirInterfaceService = int.Parse(parts[2]),
                    SourceType = int.Parse(parts[3]),
                    SourceTSI = parts[4],
                    Hook = parts[5],
                    Simplex = parts[6],
                    Encrypted = int.Parse(parts[7]) == 1,
                    CommsType = (CallData.CommsTypeValue)int.Parse(parts[8]),
                    SlotCodec = int.Parse(parts[9]),
                    DestinationType = int.Parse(parts[10]),
                    DestinationTSI = parts[11],
                    Priority = short.Parse(parts[12]),
                    TimestampStart = DateTime.UtcNow
                };
                // The indexer overwrites any earlier record with the same id instead of throwing.
                _callData[data.Id] = data;
            }

            if (line.StartsWith("+CTCC")) // Connected call
            {
                string[] parts = line.Replace("+CTCC:", "").TrimStart().Split(',');
                // Only calls already opened by +CTICN are updated; lines for unknown ids are
                // ignored.
                if (_callData.TryGetValue(parts[0], out var data))
                {
                    data.Hook = parts[1];
                    data.Simplex = parts[2];
                    data.AirInterfaceService = int.Parse(parts[3]);
                    data.Encrypted = int.Parse(parts[4]) == 1;
                    data.CommsType = (CallData.CommsTypeValue)int.Parse(parts[5]);
                    data.SlotCodec = int.Parse(parts[6]);
                }
            }

            if (line.StartsWith("+CTXG")) // TX Grant / TX Wait
            {
                string[] parts = line.Replace("+CTXG:", "").TrimStart().Split(',');
                if (_callData.TryGetValue(parts[0], out var data))
                {
                    data.GrantStatus = (CallData.TransmissionGrant)int.Parse(parts[1]);
                    data.RequestPermission = (CallData.TransmissionRequestPermission)int.Parse(parts[2]);
                    data.Encrypted = int.Parse(parts[3]) == 1;
                    // Field 4 is not read; the source TSI is refreshed from field 5, so at least
                    // six fields are needed.
                    data.SourceTSI = parts[5];
                }
            }

            // Sets the third field as source OPTA and reports the call. Nothing is returned if the
            // id is unknown.
            if (line.StartsWith("+CSPBTOPTA")) // Source OPTA / Process BTOPTA response
            {
                string[] parts = line.Replace("+CSPBTOPTA:", "").TrimStart().Split(',');
                if (_callData.TryGetValue(parts[0], out var data))
                {
                    data.SourceOPTA = parts[2];
                    return new PeiProcessingResult
                    {
                        Type = PeiProcessingType.Call,
                        CallData = data
                    };
                }
            }

            if (line.StartsWith("+CDTXC")) // Permission to TX
            {
                string[] parts = line.Replace("+CDTXC:", "").TrimStart().Split(',');
                if (_callData.TryGetValue(parts[0], out var data))
                {
                    data.RequestPermission = (CallData.TransmissionRequestPermission)int.Parse(parts[1]);
                }
            }

            if (line.StartsWith("+CTCR")) //  Report Call Release
            {
                string[] parts = line.Replace("+CTCR:", "").TrimStart().Split(',');
                if (_callData.TryGetValue(parts[0], out var data))
                {
                    data.DisconnectCause = (CallData.DisconnectCauseValue)int.Parse(parts[1]);
                    data.TimestampEnd = DateTime.UtcNow;
                    // Removed before returning, so a repeated release for the same id finds
                    // nothing and returns null.
                    _callData.Remove(data.Id);

                    return new PeiProcessingResult
                    {
                        Type = PeiProcessingType.Call,
                        CallData = data
                    };
                }
            }
        }
        else // Raw data / Processing results
        {
            // Payload arriving with no pending header is discarded.
            if(string.IsNullOrEmpty(_commandBuffer))
            {
                return null;
            }

            if (_commandBuffer.StartsWith("+CTSDSR")) // SDS receipt
            {
                // The SDS header must have at least six comma-separated fields with a numeric
                // sixth, or this parse throws.
                _ = int.Parse(_commandBuffer.Replace("+CTSDSR:", "").TrimStart().Split(',')[5]);

                // Joins earlier payload lines and the current one with no separator and retries
                // the parse on each new line. A null result is treated as incomplete, so the line
                // is kept for the next attempt.
                string blob = string.Join("", _lineBuffer) + line;
                var result = MessageData.Parse(_commandBuffer, blob);
                if (result is null)
                {
                    _lineBuffer.Add(line);
                }
                else
                {
                    _lineBuffer.Clear();
                    // Clearing both buffers ends the SDS, so following payload lines are dropped
                    // until a new header arrives.
                    _commandBuffer = null;
                    return new PeiProcessingResult
                    {
                        Type = PeiProcessingType.Message,
                        MessageData = result
                    };
                }
            }

            if (_commandBuffer.StartsWith("+CNUM"))
            {
                // A CNUM listing ends only at an exact "OK". Any other line, such as an error
                // reply, is buffered as another row.
                if (line == "OK")
                {
                    string itsi = null;
                    var groups = new Dictionary<string, string>();
                    foreach (string buff in _lineBuffer)
                    {
                        string[] parts = buff.Split(',');
                        // Rows with fewer than three fields are skipped.
                        if (parts.Length >= 3)
                        {
                            switch (parts[0])
                            {
                                // Type "0" rows set the ITSI, and a later one overwrites an
                                // earlier one. Type "1" rows add a group keyed by the second field
                                // with the trimmed third field as its value, so "1,1001,Ops "
                                // gives groups["1001"] = "Ops". Rows with a blank third field are
                                // skipped, and a repeated key overwrites.
                                case "0":
                                    itsi = parts[1];
                                    break;

                                case "1":
                                    if (!string.IsNullOrWhiteSpace(parts[2]))
                                    {
                                        groups[parts[1]] = parts[2].Trim();
                                    }
                                    break;
                            }
                        }
                    }

                    _lineBuffer.Clear();
                    _commandBuffer = null;

                    return new PeiProcessingResult
                    {
                        Type = PeiProcessingType.IdentityData,
                        IdentityData = new TetraIdentityData
                        {
                            ITSI = itsi,
                            Groups = groups,
                        }
                    };
                }

                _lineBuffer.Add(line);
            }

            if (_commandBuffer.StartsWith("+CTGS"))
            {
                if (line == "OK")
                {
                    string gssi = null;
                    foreach (string buff in _lineBuffer)
                    {
                        string[] parts = buff.Split(',');
                        // The last row whose first field is "1" wins. If no row qualifies, GSSI
                        // stays null.
                        if (parts.Length >= 2 && parts[0] == "1")
                        {
                            gssi = parts[1];
                        }
                    }

                    _lineBuffer.Clear();
                    _commandBuffer = null;

                    return new PeiProcessingResult
                    {
                        Type = PeiProcessingType.GroupIdentity,
                        GroupIdentityData = new GroupIdentityData
                        {
                            GSSI = gssi
                        }
                    };
                }

                _lineBuffer.Add(line);
            }
        }

        return null;
    }

    /// <summary>
    /// Looks up the enum member by its name and returns its Description attribute text, falling
    /// back to the name when the member has no such attribute.
    /// </summary>
    private static string GetDescription(ExtendedErrorReportCode code)
    {
        MemberInfo[] memInfo = typeof(ExtendedErrorReportCode).GetMember(code.ToString());
        if (memInfo.Length > 0)
        {
            object[] attrs = memInfo.First().GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attrs.Length > 0)
            {
                return ((DescriptionAttribute)attrs.First()).Description;
            }
        }

        return code.ToString();
    }
}
