/*
 * Feeds PeiProcessing one received line at a time, as the client's read loop does. The tests check
 * that it returns null while an answer is still building and returns a result only once the answer
 * is complete. The same instance carries state from line to line, which is why each test builds
 * its own.
 */
using ALVOTO.ZENMERA.TetraConnector.SelectricRips;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.Enums;
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.PEI;
using Microsoft.Extensions.Logging;

namespace ALVOTO.ZENMERA.TetraConnector.Tests;

public class PeiProcessingTests
{
    [Fact]
    public void CallIsUpdatedReportedAndReleased()
    {
        var pei = new PeiProcessing();
        // The call begins with +CTICN, and the update lines that follow only change it, so none of
        // them yields a result.
        Assert.Null(pei.Process("+CTICN: 5,0,0,0,1234,1,1,0,1,0,1,1001,3"));
        Assert.Null(pei.Process("+CTCC: 5,0,0,1,1,2,0"));
        Assert.Null(pei.Process("+CTXG: 5,3,0,1,0,4321"));
        Assert.Null(pei.Process("+CDTXC: 5,1"));

        // The +CSPBTOPTA line carrying the OPTA is what reports the call.
        var report = pei.Process("+CSPBTOPTA: 5,0,OPTA-7");
        Assert.Equal(PeiProcessingType.Call, report.Type);
        var call = report.CallData;
        // The source is 4321 from +CTXG, so the later transmit-grant line replaces the 1234 given
        // in +CTICN.
        Assert.Equal(("5", "4321", "OPTA-7", "1001", (short)3), (call.Id, call.SourceTSI, call.SourceOPTA, call.DestinationTSI, call.Priority));
        Assert.Equal(CallData.CommsTypeValue.PointToMultipointAcked, call.CommsType);
        Assert.Equal(CallData.TransmissionGrant.GrantedToOther, call.GrantStatus);
        Assert.Equal(CallData.TransmissionRequestPermission.Denied, call.RequestPermission);
        Assert.True(call.Encrypted);
        Assert.Null(call.TimestampEnd);

        // The release returns the same CallData object, now with a disconnect cause and an end
        // time.
        var release = pei.Process("+CTCR: 5,1");
        Assert.Same(call, release.CallData);
        Assert.Equal(CallData.DisconnectCauseValue.UserRequest, call.DisconnectCause);
        Assert.NotNull(call.TimestampEnd);
        // After release call 5 is gone, so a late OPTA line for it reports nothing.
        Assert.Null(pei.Process("+CSPBTOPTA: 5,0,OPTA-7"));
    }

    [Fact]
    public void SdsBodyCompletesOnlyAtTheLengthOfItsHeader()
    {
        var pei = new PeiProcessing();
        // A body with no header before it is dropped.
        Assert.Null(pei.Process("820001014869"));
        Assert.Null(pei.Process("+CTSDSR: 12,1234,1,1001,0,42"));
        // The header asks for 42 bits, but eleven hex digits carry 44, so this body does not
        // complete it.
        Assert.Null(pei.Process("82000101486"));

        // A new header of 48 bits; 820001 and 014869 give 24 bits each and together complete it.
        Assert.Null(pei.Process("+CTSDSR: 12,1234,1,1001,0,48"));
        Assert.Null(pei.Process("820001"));
        var result = pei.Process("014869");

        Assert.Equal(PeiProcessingType.Message, result.Type);
        var message = result.MessageData;
        // UserData holds only the two joined parts, so nothing of the earlier mismatched body
        // remains.
        Assert.Equal((12, "1234", "1001", "820001014869"), (message.AirInterfaceService, message.SourceId, message.DestinationId, message.UserData));
        Assert.Equal(MessageData.SourceType.TetraSubscriberIdentity, message.SourceSSIType);
        Assert.Equal(MessageData.DestinationType.ShortSubscriberIdentity, message.DestinationSSIType);
        // The message used up its header, so a further body is dropped.
        Assert.Null(pei.Process("820001014869"));
    }

    [Fact]
    public void IdentitiesKeepTheItsiAndNamedGroupsAndTalkGroupGivesTheGssi()
    {
        var pei = new PeiProcessing();
        // The +CNUM line itself holds the first entry, here group 1000 named Header.
        Assert.Null(pei.Process("+CNUM: 1,1000,Header"));
        // A leading 0 marks the ITSI and a leading 1 a group; names are trimmed, and groups with
        // an empty or missing name are left out.
        foreach (var line in new[] { "0,262100100001234,Radio", "1,1001, Alpha ", "1,1002, ", "1,1003" })
        {
            Assert.Null(pei.Process(line));
        }

        // OK ends the list and yields the identity result.
        var identity = pei.Process("OK");
        Assert.Equal(PeiProcessingType.IdentityData, identity.Type);
        Assert.Equal("262100100001234", identity.IdentityData.ITSI);
        Assert.Equal(new Dictionary<string, string> { ["1000"] = "Header", ["1001"] = "Alpha" }, identity.IdentityData.Groups);

        // A +CTGS answer is held until its OK.
        Assert.Null(pei.Process("+CTGS: 1,1001"));
        var group = pei.Process("OK");
        Assert.Equal(PeiProcessingType.GroupIdentity, group.Type);
        Assert.Equal("1001", group.GroupIdentityData.GSSI);
    }

    [Fact]
    public void PeiErrorsAreLoggedWithTheirDescriptionOrBareCode()
    {
        var logger = new RecordingLogger();
        var pei = new PeiProcessing(logger);

        // Errors yield no result and are only logged.
        Assert.Null(pei.Process("+CME ERROR: 21"));
        Assert.Null(pei.Process("+CME ERROR: 999"));

        var errors = logger.Entries.Where(e => e.Level == LogLevel.Error).Select(e => e.Message);
        // A known code is logged with its description, an unknown one as the bare code.
        Assert.Equal(["PEI Error 21: The requested message index does not correspond to any message", "PEI Error 999"], errors);
    }
}
