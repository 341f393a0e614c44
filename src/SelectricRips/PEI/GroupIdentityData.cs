namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips.PEI;

/// <summary>
/// Data of a group attachment on the TETRA link
/// </summary>
internal class GroupIdentityData
{
    /// <summary>
    /// Group short subscriber identity
    /// </summary>
    public string GSSI { get; set; }
}
