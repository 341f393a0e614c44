/*
 * Event payload for a single call. It holds identifiers, source and destination identities, radio,
 * type and priority, plus a start time and an end time that stays null until set.
 */
using System;

namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips;

public class CallEventArgs : EventArgs
{
    public string Id { get; set; }
    public string DestinationTSI { get; set; }
    public string DestinationName { get; set; }

    public string SourceTSI { get; set; }
    public string SourceOPTA { get; set; }

    public DateTime TimestampStart { get; set; }
    public DateTime? TimestampEnd { get; set; }

    public int RadioId { get; set; }
    public string RadioName { get; set; }

    public int CallType { get; set; }
    public short Priority { get; set; }
}
