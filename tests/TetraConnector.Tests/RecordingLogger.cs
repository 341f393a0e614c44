/*
 * Records each log call in memory as its level and formatted text, with every level enabled and no
 * scopes kept.
 */
using Microsoft.Extensions.Logging;

namespace ALVOTO.ZENMERA.TetraConnector.Tests;

/// <summary>
/// Keeps every log entry as its level and formatted message.
/// </summary>
internal class RecordingLogger : ILogger
{
    public List<(LogLevel Level, string Message)> Entries { get; } = [];

    public IDisposable BeginScope<TState>(TState state) => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
        // Adds are locked on the list itself, so concurrent Log calls cannot corrupt it.
        lock (Entries)
        {
            Entries.Add((logLevel, formatter(state, exception)));
        }
    }
}
