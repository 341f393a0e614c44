/*
 * Event payload for a message. It holds the radio, source and destination identifiers with their
 * integer types, the undecoded data string, and a nested decoded form with protocol id, reference
 * and text.
 */
using System;

namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips;

public class MessageEventArgs : EventArgs
{
    public int RadioId { get; set; }
    public string RadioName { get; set; }

    public int AirInterfaceService { get; set; }

    public string SourceId { get; set; }
    public int SourceType { get; set; }

    public string DestinationId { get; set; }
    public int DestinationType { get; set; }
    public string DestinationName { get; set; }

    public string RawData { get; set; }
    public DecodedMessage Message { get; set; }

    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Holds the decoded view and is assigned separately from RawData through the Message property,
    /// so either one can be set without the other.
    /// </summary>
    public class DecodedMessage
    {
        public int ProtocolId { get; set; }
        public string MessageReference { get; set; }
        public string Message { get; set; }
    }
}
