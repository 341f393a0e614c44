namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips;

public class SelectricRipsSettings
{
    public virtual string RemoteAddress { get; set; }
    public virtual int Port { get; set; }
    public virtual int RadioId { get; set; }
    public virtual string RadioName { get; set; }
    public virtual bool UseForOutboundSds { get; set; }
    public virtual string DefaultGroupId { get; set; }
    public virtual string GroupMapPath { get; set; }
    public virtual string Encoding { get; set; }
    /// <summary>
    /// Same defaults as the mcc and mnc parameters of GetTSI, so identities built with or without
    /// these settings get the same prefix.
    /// </summary>
    public virtual string DefaultMCC { get; set; } = "262";
    public virtual string DefaultMNC { get; set; } = "1001";

    public override string ToString() =>
        $"#{RadioId} ({RadioName}): {RemoteAddress}:{Port}, SDS: {(UseForOutboundSds ? "yes" : "no")}, Group: {DefaultGroupId}";
}
