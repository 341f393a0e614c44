/*
 * Holds a radio's ITSI together with a read-only string-to-string map of groups.
 */
namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips.PEI;

internal class TetraIdentityData
{
    public string ITSI { get; set; }
    public IReadOnlyDictionary<string, string> Groups { get; set; }
}
