/*
 * Pins down the helper extensions. GetSSI keeps the last eight digits and left-pads with zeros,
 * GetTSI puts the MCC and then the MNC before the SSI and keeps fifteen digits,
 * GetRecursiveMessage joins nested messages, and Forget logs a faulted task.
 */
using ALVOTO.ZENMERA.TetraConnector.SelectricRips.Extensions;
using ALVOTO.ZENMERA.TetraConnector.WELVENO;
using Microsoft.Extensions.Logging;

namespace ALVOTO.ZENMERA.TetraConnector.Tests;

public class ExtensionsTests
{
    [Fact]
    public void SsiIsPaddedOrCutToEight()
    {
        Assert.Equal("00000042", "42".GetSSI());
        Assert.Equal("23456789", "123456789".GetSSI());
    }

    [Fact]
    public void TsiAddsMncThenMccAndIsCutToFifteen()
    {
        Assert.Equal("204001600012345", "12345".GetTSI("204", "0016"));
        Assert.Equal("262100100012345", "100100012345".GetTSI());
        Assert.Equal("234567890123456", "1234567890123456".GetTSI());
    }

    [Fact]
    public void RecursiveMessageJoinsThreeInnerExceptionsWithoutThePointerSentence()
    {
        // The pointer sentence is dropped from Outer's message, and D, a fourth inner exception,
        // is left out.
        var outer = new Exception("Outer. See the inner exception for details.", new Exception("Inner."));
        var aggregate = new AggregateException(outer, new Exception("B."), new Exception("C."), new Exception("D."));

        Assert.Equal("Outer. Inner. B. C.", aggregate.GetRecursiveMessage());
    }

    [Fact]
    public void ForgetLogsAFailingTask()
    {
        var logger = new RecordingLogger();

        Task.FromException(new InvalidOperationException("Boom")).Forget(logger);

        // The entry is expected right after Forget returns, with no wait, since the task has
        // already failed.
        Assert.Equal((LogLevel.Error, "Boom"), Assert.Single(logger.Entries));
    }
}
