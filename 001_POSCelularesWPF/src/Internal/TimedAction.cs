/*
 * Runs a callback once on a thread-pool timer, either after a delay in seconds or at a given time
 * of day today. Disposing cancels a run that has not started.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace POSCelulares_WPF.Internal;

public class TimedAction: IDisposable
{
    private readonly Timer _timer;

    public TimedAction(TimeSpan dueTime, Func<Task> function)
    {
        var now = DateTime.Now;
        // dueTime is a time of day: at 17:30 a dueTime of 18:00 gives 30 minutes, or 1,800,000 ms.
        // A time already past today creates no timer, so the callback never runs.
        var offset = dueTime - now.TimeOfDay;
        if (offset < TimeSpan.Zero) return;

        _timer = new Timer(async _ =>
        {
            await function.Invoke();
        }, null, (int)offset.TotalMilliseconds, Timeout.Infinite);
    }

    public TimedAction(TimeSpan dueTime, Action action)
    {
        var now = DateTime.Now;
        var offset = dueTime - now.TimeOfDay;
        if (offset < TimeSpan.Zero) return;

        _timer = new Timer(_ =>
        {
            action.Invoke();
        }, null, (int)offset.TotalMilliseconds, Timeout.Infinite);
    }

    public TimedAction(int delayInSeconds, Func<Task> function)
    {
        _timer = new Timer(async _ =>
        {
            await function.Invoke();
        }, null, delayInSeconds * 1000, -1);
    }

    public TimedAction(int delayInSeconds, Action action)
    {
        _timer = new Timer(_ =>
        {
            action.Invoke();
        }, null, delayInSeconds * 1000, -1);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
            _timer?.Dispose();
    }
}
