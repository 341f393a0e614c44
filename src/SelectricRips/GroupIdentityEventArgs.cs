/*
 * Event payload that names a radio and a group by identifiers and name, with one timestamp.
 */
using System;

namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips;

public class GroupIdentityEventArgs : EventArgs
{
    public int RadioId { get; set; }
    public string RadioName { get; set; }

    public string GTSI { get; set; }
    public string GSSI { get; set; }
    public string GroupName { get; set; }

    public DateTime Timestamp { get; set; }
}
