using System;
using System.Timers;

namespace TalvaVel.DeskRest.Utilities;

/// <summary>
///     Represents a countdown timer.
/// </summary>
internal class CountdownTimer : IDisposable
{
    /// <summary>
    /// Static, so every CountdownTimer instance shares this one lock and their events are raised
    /// one at a time.
    /// </summary>
    private static readonly object _guard = new();
    private readonly TimeSpan _interval;
    private readonly Timer _timer;
    private bool _started;
    private TimeSpan _remaining;
    /// <summary>
    /// One-minute countdown until Time is assigned.
    /// </summary>
    private TimeSpan _time = TimeSpan.FromMinutes(1.0);

    /// <summary>
    ///     Initializes a new instance of the <see cref="CountdownTimer" /> class.
    /// </summary>
    public CountdownTimer()
        : this(TimeSpan.FromSeconds(1.0))
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="CountdownTimer" /> class.
    /// </summary>
    /// <param name="interval"></param>
    public CountdownTimer(TimeSpan interval)
    {
        // Zero or negative intervals are rejected before the System.Timers.Timer is built.
        if (interval <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(interval),
                "Interval must be greater than zero.");
        }

        _interval = interval;

        _remaining = _time;
        // AutoReset keeps Elapsed firing every interval until Stop. Elapsed runs on a thread-pool
        // thread, not the UI thread.
        _timer = new Timer(_interval.TotalMilliseconds) { AutoReset = true };
        _timer.Elapsed += HandleTimerElapsed;
    }

    /// <summary>
    ///     Gets or sets the countdown time.
    /// </summary>
    public TimeSpan Time
    {
        get
        {
            lock (_guard)
            {
                return _time;
            }
        }
        set
        {
            lock (_guard)
            {
                // Assigning always resets, so a running countdown stops and Prepared reports the
                // new full time. The lock is reentrant, so the nested lock in Reset does not
                // block.
                _time = value;
                Reset();
            }
        }
    }

    /// <summary>
    ///     Gets whether the timer is started.
    /// </summary>
    public bool IsStarted
    {
        get
        {
            lock (_guard)
            {
                return _started;
            }
        }
    }

    /// <summary>
    ///     Raised when the countdown is completed.
    /// </summary>
    public event EventHandler Completed;

    /// <summary>
    ///     Raised when the countdown is prepared.
    /// </summary>
    public event EventHandler<CountdownEventArgs> Prepared;

    /// <summary>
    ///     Raised when the countdown is ticked.
    /// </summary>
    public event EventHandler<CountdownEventArgs> Ticked;

    /// <summary>
    ///     Disposes the instance.
    /// </summary>
    public void Dispose()
    {
        _timer?.Dispose();
    }

    /// <summary>
    ///     Starts the timer.
    /// </summary>
    public void Start()
    {
        lock (_guard)
        {
            if (!_started)
            {
                // A zero or negative time never starts the timer. It completes at once, after
                // Reset has restored the remaining value.
                if (_time > TimeSpan.Zero)
                {
                    _timer.Start();
                    _started = true;
                }
                else
                {
                    Reset();
                    OnCompleted(EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    ///     Stops the timer.
    /// </summary>
    public void Stop()
    {
        lock (_guard)
        {
            if (_started)
            {
                _timer.Stop();
                _started = false;
            }
        }
    }

    /// <summary>
    ///     Resets the countdown.
    /// </summary>
    public void Reset()
    {
        lock (_guard)
        {
            Stop();
            _remaining = _time;
            // Prepared is raised while the lock is held, so its handlers run inside it.
            OnPrepared(new CountdownEventArgs(_remaining));
        }
    }

    private void HandleTimerElapsed(object sender, ElapsedEventArgs e)
    {
        lock (_guard)
        {
            // An elapse that arrives when nothing is left does nothing.
            if (_remaining.TotalMilliseconds > 0d)
            {
                // Example: Time 90 s with a 1 s interval ticks 89 s down to 1 s, and the 90th
                // elapse completes. With 1.5 s, the second elapse reaches -0.5 s and completes.
                _remaining = _remaining.Subtract(_interval);
                if (_remaining.TotalMilliseconds <= 0d)
                {
                    // Reset comes before Completed, so a handler finds the timer stopped and
                    // refilled and may Start it again.
                    Reset();
                    OnCompleted(EventArgs.Empty);
                }
                else
                {
                    OnTicked(new CountdownEventArgs(_remaining));
                }
            }
        }
    }

    /// <summary>
    ///     Raises the Completed event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnCompleted(EventArgs e)
    {
        Completed?.Invoke(this, e);
    }

    /// <summary>
    ///     Raises the Prepared event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnPrepared(CountdownEventArgs e)
    {
        Prepared?.Invoke(this, e);
    }

    /// <summary>
    ///     Raises the Ticked event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnTicked(CountdownEventArgs e)
    {
        Ticked?.Invoke(this, e);
    }
}
