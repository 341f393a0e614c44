/*
 * Lets a caller start a task without awaiting it. Any exception the task throws is logged instead
 * of escaping, and with no logger it is swallowed.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace ALVOTO.ZENMERA.TetraConnector.WELVENO;

internal static class TaskExtensions
{
    public static async void Forget(this Task task, ILogger logger = null)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            logger?.LogError(ex, ex.GetMessage());
        }
    }
}
