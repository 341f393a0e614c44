/*
 * Request data for sending a text message: an optional radio id, destination TSI, text, three
 * flags and an integer priority.
 */
namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips;

public class SendTextMessageRequest
{
    public int? RadioId { get; set; }
    public string DestinationTSI { get; set; }

    public string Message { get; set; }
    public bool Flash { get; set; }
    public bool Encrypt { get; set; }
    public bool Receipt { get; set; }
    public int Priority { get; set; }
}
