using System.ComponentModel;

namespace ALVOTO.ZENMERA.TetraConnector.SelectricRips.Enums;

/// <summary>
/// The error codes
/// </summary>
internal enum ExtendedErrorReportCode
{
    /// <summary>
    /// Phone failure. The MT was unable to send the data over the air (e.g. to the SwMI)
    /// </summary>
    [Description("The MT was unable to send the data over the air (e.g. to the SwMI)")]
    MT_Failure = 0,

    /// <summary>
    /// Phone connection lost. The MT can not establish a reliable communication wit hte TE
    /// </summary>
    [Description("The MT can not establish a reliable communication wit hte TE")]
    MT_Disconnect = 1,

    /// <summary>
    /// Phone adaptor link reserved. The PEI link of the MT is being used already
    /// </summary>
    [Description("The PEI link of the MT is being used already")]
    MT_Busy = 2,

    /// <summary>
    /// Operation not allowed. The MT supports the command but is not in current state
    /// </summary>
    [Description("The MT supports the command but is not in current state")]
    OP_Not_Allowed = 3,

    /// <summary>
    /// Operation not supported. The MT does not support the command
    /// </summary>
    [Description("The MT does not support the command")]
    OP_Not_Supported = 4,

    /// <summary>
    /// PH-SIM PIN required. The MT can not process any command until SIM PIN is provided
    /// </summary>
    [Description("The MT can not process any command until SIM PIN is provided")]
    PH_SIM_PIN_Required = 5,

    /// <summary>
    /// SIM not inserted. The MT can not process any command until the SIM is inserted
    /// </summary>
    [Description("The MT can not process any command until the SIM is inserted")]
    SIM_Not_Inserted = 10,

    /// <summary>
    /// SIM PIN1 required. The MT can not process any command until the SIM PIN1 is provided
    /// </summary>
    [Description("The MT can not process any command until the SIM PIN1 is provided")]
    SIM_CHV1_Required = 11,

    /// <summary>
    /// SIM PUK required. MMI unblocking of SIM PIN1 required
    /// </summary>
    [Description("MMI unblocking of SIM PIN1 required")]
    SIM_Unblock_CHV1_Required = 12,

    /// <summary>
    /// SIM failure. The MT failed to access the SIM
    /// </summary>
    [Description("The MT failed to access the SIM")]
    SIM_Failure = 13,

    /// <summary>
    /// SIM busy. The SIM is not ready to proceed
    /// </summary>
    [Description("The SIM is not ready to proceed")]
    SIM_Busy = 14,

    /// <summary>
    /// SIM wrong. The MT does not recognize the SIM
    /// </summary>
    [Description("The MT does not recognize the SIM")]
    SIM_Wrong = 15,

    /// <summary>
    /// Incorrect SIM password. The entered PIN for the SIM is incorrect
    /// </summary>
    [Description("The entered PIN for the SIM is incorrect")]
    SIM_CHV1_Wrong = 16,

    /// <summary>
    /// SIM PIN2 required. The MT can not process any command until the SIM PIN2 is provided
    /// </summary>
    [Description("The MT can not process any command until the SIM PIN2 is provided")]
    SIM_CHV2_Required = 17,

    /// <summary>
    /// SIM PUK2 required. MMI unblocking of SIM PIN2 required
    /// </summary>
    [Description("MMI unblocking of SIM PIN2 required")]
    SIM_Unblock_CHV2_Required = 18,

    /// <summary>
    /// Memory full. The MT message stack is full
    /// </summary>
    [Description("The MT message stack is full")]
    Memory_Full = 19,

    /// <summary>
    /// Invalid index. The requested message index in the message stack does not exist
    /// </summary>
    [Description("The requested message index in the message stack does not exist")]
    Invalid_Index = 20,

    /// <summary>
    /// Not found. The requested message index does not correspond to any message
    /// </summary>
    [Description("The requested message index does not correspond to any message")]
    Not_Found = 21,

    /// <summary>
    /// Memory failure. The MT failed to store or access to its message stack
    /// </summary>
    [Description("The MT failed to store or access to its message stack")]
    Memory_Failure = 22,

    /// <summary>
    /// Text string is too long
    /// </summary>
    [Description("The text string associated with a status value is too long")]
    Text_Too_Long = 24,

    /// <summary>
    /// Text string contains wrong character
    /// </summary>
    [Description("The text string associated with a status value contains invalid characters")]
    Text_Invalid_Characters = 25,

    /// <summary>
    /// Dial string is too long
    /// </summary>
    [Description("The dial string is too long")]
    Dial_Too_Long = 26,

    /// <summary>
    /// Dial string contains wrong character
    /// </summary>
    [Description("The dial string contains invalid characters")]
    Dial_Invalid_Characters = 27,

    /// <summary>
    /// Network out of coverage. The MS is currently out of service and can not process the command
    /// </summary>
    [Description("The MS is currently out of service and can not process the command")]
    Network_No_Service = 30,

    /// <summary>
    /// Network timeout. The MT did not receive any Layer 2 acknowledgement from the SwMI
    /// </summary>
    [Description("The MT did not receive any Layer 2 acknowledgement from the SwMI")]
    Network_Timeout = 31,

    /// <summary>
    /// User data decoding failed
    /// </summary>
    [Description("User data decoding failed")]
    Data_Decoding_Error = 32,

    /// <summary>
    /// One of the parameters is of wrong type. E.g. string instead of number, or vice-versa
    /// </summary>
    [Description(
        "At least one of the parameters is of the wrong type e.g. string instead of\r\nnumber or vice-versa")]
    Parameter_Type_Wrong = 33,

    /// <summary>
    /// One or more parameters are of the correct type but out of supported range
    /// </summary>
    [Description("At least one of the supported parameters in the command is out of range")]
    Parameter_Out_Of_Range = 34,

    /// <summary>
    /// Syntax error. The syntax of the command is incorrect. (e.g. mandatory parameter missing, too many parameters) {CME ERROR:35}
    /// </summary>
    [Description("The syntax of the command is incorrect e.g. mandatory parameters are missing or are exceeding")]
    Syntax_Error = 35,

    /// <summary>
    /// User data is received without AT+CMGS command
    /// </summary>
    [Description("The MT received <user data> without AT+CMGS=...<CR>")]
    Data_Received_Without_Command = 36,

    /// <summary>
    /// AT+CMGS command received, but timeout expired waiting for user data
    /// </summary>
    [Description("AT+CMGS command received, but timeout expired waiting for user data")]
    Data_Timeout = 37,

    /// <summary>
    /// The requested Protocol Identifier is already registered to this client
    /// </summary>
    [Description("The TE has already registered the Protocol Identifier with the MT")]
    Protocol_Identifier_Registered = 38,

    /// <summary>
    /// The SDS-TL stack could not register the Protocol Identifier
    /// </summary>
    [Description(
        @"Registration table in SDS-TL is full. The MT can no longer register a new Protocol Identifier until a registered Protocol identifier is deregistered")]
    Registration_Table_Full = 39,

    /// <summary>
    /// Unknown error
    /// </summary>
    [Description("The MT is not able to qualify the reason for rejection. Please consult your MT manufacturer")]
    Unknown = 100,

    /// <summary>
    /// Short Message Service Center is not known. SMS sending failed because RSS doesn't know an SMSC number.
    /// </summary>
    [Description("The MT does not know the address of the Short message service center")]
    SMSC_Address_Unkown = 330
}
