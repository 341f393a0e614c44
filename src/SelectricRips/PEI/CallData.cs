namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips.PEI;

/// <summary>
/// Data of a call on the TETRA link
/// </summary>
internal class CallData
{
    /// <summary>
    /// Status of a call
    /// </summary>
    public enum CallStatus
    {
        /// <summary>
        /// The call setup procedure is progressing
        /// </summary>
        Progressing = 0,

        /// <summary>
        /// The call setup request is queued
        /// </summary>
        Queued = 1,

        /// <summary>
        /// The called party is paged
        /// </summary>
        CalledPartyPaged = 2,

        /// <summary>
        /// When dispatcher pressesthe push to talk but
        /// </summary>
        Continue = 3,

        /// <summary>
        /// Hang time expired
        /// </summary>
        HangTimeExpired = 4,
    }

    /// <summary>
    /// Communication types
    /// </summary>
    public enum CommsTypeValue
    {
        /// <summary>
        /// Point to point
        /// </summary>
        PointToPoint = 0,

        /// <summary>
        /// Point to multipoint
        /// </summary>
        PointToMultipoint = 1,

        /// <summary>
        /// Point to multipoint acknowledged
        /// </summary>
        PointToMultipointAcked = 2,

        /// <summary>
        /// Broadcast
        /// </summary>
        Broadcast = 3,
    }

    /// <summary>
    /// Status of transmission grant
    /// </summary>
    public enum TransmissionGrant
    {
        /// <summary>
        /// Granted
        /// </summary>
        Granted = 0,

        /// <summary>
        /// Not granted
        /// </summary>
        NotGranted = 1,

        /// <summary>
        /// Queued
        /// </summary>
        Queued = 2,

        /// <summary>
        /// Granted to other party
        /// </summary>
        GrantedToOther = 3,
    }

    /// <summary>
    /// Permission for request to transmit
    /// </summary>
    public enum TransmissionRequestPermission
    {
        /// <summary>
        /// Allowed
        /// </summary>
        Allowed = 0,

        /// <summary>
        /// Denied
        /// </summary>
        Denied = 1,
    }

    /// <summary>
    /// Disconnection cause value
    /// </summary>
    public enum DisconnectCauseValue
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// User request for disconnection
        /// </summary>
        UserRequest = 1,

        /// <summary>
        /// Called party is busy
        /// </summary>
        CalledPartyBusy = 2,

        /// <summary>
        /// Called party not reachable
        /// </summary>
        CalledPartyNotReachable = 3,

        /// <summary>
        /// Called party doesn't support encryption
        /// </summary>
        CalledPartyDoesNotSupportEncryption = 4,

        /// <summary>
        /// Network congestion
        /// </summary>
        NetworkCongestion = 5,

        /// <summary>
        /// Not allowedd traffic
        /// </summary>
        NotAllowedTraffic = 6,

        /// <summary>
        /// Incompatible traffic
        /// </summary>
        IncompatibleTraffic = 7,

        /// <summary>
        /// Service not available
        /// </summary>
        ServiceNotAvailable = 8,

        /// <summary>
        /// Pre-emption
        /// </summary>
        PreEmption = 9,

        /// <summary>
        /// Invalid call identitifier
        /// </summary>
        InvalidCallIdentitifier = 10,

        /// <summary>
        /// Called party rejection
        /// </summary>
        CalledPartyRejection = 11,

        /// <summary>
        /// No CC entity
        /// </summary>
        NoCCentity = 12,

        /// <summary>
        /// Timer expiry
        /// </summary>
        TimerExpiry = 13,

        /// <summary>
        /// Disconnect
        /// </summary>
        Disconnect = 14,

        /// <summary>
        /// No acknowledgement
        /// </summary>
        NoAcknowledgement = 15,

        /// <summary>
        /// Unknown TETRA identity
        /// </summary>
        UnknownTetraIdentity = 16,

        /// <summary>
        /// Supplementary service depentent
        /// </summary>
        SublementaryServiceDepentent = 17,

        /// <summary>
        /// Unknown external subscriber number
        /// </summary>
        UnknownExternalSubscriberNumber = 18,

        /// <summary>
        /// Call restoration failed
        /// </summary>
        CallRestorationFailed = 19,
    }

    /// <summary>
    /// Compared as text, so leading zeros or spaces make two ids differ.
    /// </summary>
    public string Id { get; set; }
    /// <summary>
    /// Unset enum properties hold zero, so a new instance reads as Progressing here until Status is
    /// assigned.
    /// </summary>
    public CallStatus Status { get; set; }
    public int AirInterfaceService { get; set; }
    /// <summary>
    /// Kept as a raw number rather than MessageData.SourceType, so any value is stored without
    /// mapping.
    /// </summary>
    public int SourceType { get; set; }
    public string SourceTSI { get; set; }
    public string SourceOPTA { get; set; }
    public string Hook { get; set; }
    public string Simplex { get; set; }
    public bool Encrypted { get; set; }
    /// <summary>
    /// Reads as PointToPoint until assigned, since its zero value is that member.
    /// </summary>
    public CommsTypeValue CommsType { get; set; }
    public int SlotCodec { get; set; }
    /// <summary>
    /// Raw number like SourceType, stored without any mapping.
    /// </summary>
    public int DestinationType { get; set; }
    public string DestinationTSI { get; set; }
    public short Priority { get; set; }
    /// <summary>
    /// Zero is Allowed, so an unset permission cannot be told apart from an explicit allow.
    /// </summary>
    public TransmissionRequestPermission RequestPermission { get; set; }
    /// <summary>
    /// Zero is Granted, so a call whose grant was never set reads as granted.
    /// </summary>
    public TransmissionGrant GrantStatus { get; set; }
    /// <summary>
    /// Zero is Unknown, which covers both a reported unknown cause and one never set.
    /// </summary>
    public DisconnectCauseValue DisconnectCause { get; set; }
    /// <summary>
    /// Start and end should be set in the same DateTimeKind, or their difference is not the true
    /// call length.
    /// </summary>
    public DateTime TimestampStart { get; set; }
    /// <summary>
    /// Null until an end time is recorded; anything computing a duration must handle that case.
    /// </summary>
    public DateTime? TimestampEnd { get; set; }
}
