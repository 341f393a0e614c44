namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips.PEI;

/// <summary>
/// Data of a SDS message on the TETRA link
/// </summary>
internal class MessageData
{
    /// <summary>
    /// Type of direction
    /// </summary>
    internal enum DestinationType
    {
        /// <summary>
        /// Destination is a SSI
        /// </summary>
        ShortSubscriberIdentity = 0,

        /// <summary>
        /// Destination is a TSI
        /// </summary>
        TetraSubscriberIdentity = 1,

        /// <summary>
        /// Destination is a short number addressing
        /// </summary>
        ShortNumberAddressing = 2,

        /// <summary>
        /// Destination is a numbers
        /// </summary>
        PABX = 3,

        /// <summary>
        /// Destination is an external address
        /// </summary>
        E164 = 4,
    }

    /// <summary>
    /// Type of source
    /// </summary>
    internal enum SourceType
    {
        /// <summary>
        /// Source is a SSI
        /// </summary>
        ShortSubscriberIdentity = 0,

        /// <summary>
        /// Source is a TSI
        /// </summary>
        TetraSubscriberIdentity = 1,

        /// <summary>
        /// Source is a numbers
        /// </summary>
        PABX = 3,

        /// <summary>
        /// Source is an external address
        /// </summary>
        E164 = 4,
    }

    public int AirInterfaceService { get; set; }
    public string SourceId { get; set; }
    public SourceType SourceSSIType { get; set; }
    public string DestinationId { get; set; }
    public DestinationType DestinationSSIType { get; set; }
    public string UserData { get; set; }

    /// <summary>
    /// Parse the data of a SDS message
    /// </summary>
    /// <param name="commandBuffer">Command</param>
    /// <param name="fullLine">Full line</param>
    /// <returns>Parsed data</returns>
    /// <exception cref="ArgumentException">Thrown when the input is invalid</exception>
    public static MessageData Parse(string commandBuffer, string fullLine)
    {
        // Only other notices throw; a malformed SDS notice further down returns null instead.
        if (!commandBuffer.StartsWith("+CTSDSR:"))
            throw new ArgumentException("The data is not of 'SDS received' data.");

        // Fields after the prefix: 0 air interface service, 1 source, 2 source type, 3
        // destination, 4 destination type, 5 length.
        string[] message = commandBuffer
            .Replace("+CTSDSR:", "")
            .TrimStart()
            .Split(',');

        if (message.Length < 6)
            return null;

        // Field 5 must equal four times the length of fullLine, e.g. 80 for a 20-character line; a
        // mismatch returns null. Non-numeric fields make int.Parse throw FormatException.
        if (int.Parse(message[5]) != fullLine.Length * 4)
            return null;

        // Enum casts keep unlisted numbers, so source type 2, absent from SourceType, passes as a
        // bare value.
        return new MessageData
        {
            AirInterfaceService = int.Parse(message[0]),
            SourceId = message[1],
            SourceSSIType = (SourceType)int.Parse(message[2]),
            DestinationId = message[3],
            DestinationSSIType = (DestinationType)int.Parse(message[4]),
            UserData = fullLine
        };
    }
}
