namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips.Enums;

/// <summary>
/// The types of processed data
/// </summary>
internal enum PeiProcessingType
{
    /// <summary>
    /// Data of an existing call
    /// </summary>
    Call = 1,

    /// <summary>
    /// Data of a SDS message
    /// </summary>
    Message = 2,

    /// <summary>
    /// Identity data of the radio
    /// </summary>
    IdentityData = 3,

    /// <summary>
    /// Group identity data
    /// </summary>
    GroupIdentity = 4
}
