/*
 * Request data that pairs an integer radio identifier with a group SSI string.
 */
namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips;

public class ChangeGroupRequest
{
    public int RadioId { get; set; }
    public string GroupSSI { get; set; }
}
