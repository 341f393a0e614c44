/*
 * Carries one processed PEI item as a kind tag plus four payload properties, one for each
 * PeiProcessingType value.
 */
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.Enums;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.PEI;

namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips.Models;

internal class PeiProcessingResult
{
    public PeiProcessingType Type { get; set; }
    public CallData CallData { get; set; }
    public MessageData MessageData { get; set; }
    public TetraIdentityData IdentityData { get; set; }
    public GroupIdentityData GroupIdentityData { get; set; }
}
