/*
 * Extension methods that turn an exception into text. One returns a single message, preferring the
 * inner exception's; the other chains messages with spaces through inner and aggregated
 * exceptions.
 */
using System;
using System.Linq;

namespace ALVOTO.ZENMERA.TetraConnector.WELVENO;

internal static class ExceptionExtensions
{
    public static string GetMessage(this Exception exception)
    {
        return exception?.InnerException?.Message ?? exception?.Message;
    }

    public static string GetRecursiveMessage(this Exception exception)
    {
        if (exception is AggregateException aex)
        {
            // Only the first three inner exceptions are expanded, each one recursively.
            return aex.InnerExceptions.Take(3).Select(ex => ex.GetRecursiveMessage()).Aggregate((a, b) => $"{a} {b}");
        }

        if (exception.InnerException is not null)
        {
            // Drops the standard suffix before appending the inner text, e.g. "Save failed. See
            // the inner exception for details." with inner "Timeout" gives "Save failed. Timeout".
            return $"{exception.Message.ReplaceEnd(" See the inner exception for details.", "")} {exception.InnerException.GetRecursiveMessage()}";
        }

        return exception.Message;
    }
}
