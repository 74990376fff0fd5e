/*
 * Exercises CountdownTimer through its Prepared, Ticked and Completed events. Setting Time raises
 * Prepared with the full remaining time, and Start counts down at the interval given to the
 * constructor. Completion or Reset stops the timer and prepares it again. The other test classes
 * change shared singletons such as Preferences.Instance and static Publisher subscriptions, so the
 * assembly-wide attribute runs every test one at a time.
 */
using System;
using System.Threading;
using TalvaVel.DeskRest.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalvaVel.DeskRest.Tests;

public class CountdownTimerTests
{
    [Fact]
    public void CountsDownAndCompletesOnceThenIsPreparedAgain()
    {
        using var timer = new CountdownTimer(TimeSpan.FromMilliseconds(10));
        var prepared = 0;
        var ticked = 0;
        var completed = 0;
        using var done = new ManualResetEventSlim();
        // The 50 ms check runs each time Prepared fires, including after completion, so
        // re-preparing must restore the full Time rather than zero.
        timer.Prepared += (s, e) => { prepared++; Assert.Equal(TimeSpan.FromMilliseconds(50), e.Remaining); };
        timer.Ticked += (s, e) => ticked++;
        timer.Completed += (s, e) => { completed++; done.Set(); };

        timer.Time = TimeSpan.FromMilliseconds(50);
        Assert.Equal(1, prepared);

        timer.Start();
        Assert.True(timer.IsStarted);
        Assert.True(done.Wait(TimeSpan.FromSeconds(5)));
        // The pause leaves room for a late tick or a second completion to show up before the
        // counts are checked.
        Thread.Sleep(100);

        Assert.Equal(1, completed);
        Assert.NotEqual(0, ticked);
        // Two Prepared events are expected: one from setting Time and one after Completed.
        Assert.Equal(2, prepared);
        Assert.False(timer.IsStarted);
    }

    [Fact]
    public void ResetGivesBackTheFullTime()
    {
        using var timer = new CountdownTimer(TimeSpan.FromMilliseconds(10));
        timer.Time = TimeSpan.FromMinutes(1);
        using var ticked = new ManualResetEventSlim();
        timer.Ticked += (s, e) => ticked.Set();
        var remaining = TimeSpan.Zero;
        timer.Prepared += (s, e) => remaining = e.Remaining;

        timer.Start();
        Assert.True(ticked.Wait(TimeSpan.FromSeconds(5)));
        // Reset comes after at least one tick, so the Prepared handler must see the full minute
        // again, not the time left.
        timer.Reset();

        Assert.False(timer.IsStarted);
        Assert.Equal(TimeSpan.FromMinutes(1), remaining);
    }

    [Fact]
    public void StartWithZeroTimeCompletesAtOnce()
    {
        using var timer = new CountdownTimer(TimeSpan.FromMilliseconds(10));
        timer.Time = TimeSpan.Zero;
        var completed = 0;
        timer.Completed += (s, e) => completed++;

        // With zero Time, Start completes on the calling thread, so the count is checked without
        // waiting.
        timer.Start();

        Assert.Equal(1, completed);
        Assert.False(timer.IsStarted);
    }

    [Fact]
    public void ZeroIntervalIsRefused()
    {
        // A zero tick interval is refused at construction.
        Assert.Throws<ArgumentOutOfRangeException>(() => new CountdownTimer(TimeSpan.Zero));
    }
}
