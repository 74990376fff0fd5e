/*
 * Checks that the Manager singleton announces its changes through Publisher messages and keeps
 * them across a preferences reload. Setting an interval raises ManagerWorkChanged or
 * ManagerRestChanged, and Work raises ManagerWorked and sets AppPlayed. Subscriptions are static,
 * so every handler is removed in a finally block to keep it out of later tests.
 */
using System;
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Messages;
using TalvaVel.DeskRest.Utilities;
using Xunit;

namespace TalvaVel.DeskRest.Tests;

public class ManagerTests
{
    [Fact]
    public void IntervalsArePublishedAndKept()
    {
        var work = TimeSpan.Zero;
        var rest = TimeSpan.Zero;
        Action<ManagerWorkChanged> handleWork = message => work = message.Interval;
        Action<ManagerRestChanged> handleRest = message => rest = message.Interval;
        Publisher<ManagerWorkChanged>.Subscribe(handleWork);
        Publisher<ManagerRestChanged>.Subscribe(handleRest);
        try
        {
            // Two rounds with different values make each assertion see a fresh change rather than
            // a leftover. Integer division gives rest intervals of 5 and 10 minutes.
            foreach (var minutes in new[] { 20, 40 })
            {
                Manager.Instance.WorkInterval = TimeSpan.FromMinutes(minutes);
                Manager.Instance.RestInterval = TimeSpan.FromMinutes(minutes / 4);
                // Reloading before the checks shows that the values still hold once the stored
                // preferences are read back.
                Preferences.Instance.Reload();

                Assert.Equal(TimeSpan.FromMinutes(minutes), work);
                Assert.Equal(TimeSpan.FromMinutes(minutes / 4), rest);
                Assert.Equal(TimeSpan.FromMinutes(minutes), Manager.Instance.WorkInterval);
                Assert.Equal(TimeSpan.FromMinutes(minutes / 4), Manager.Instance.RestInterval);
            }
        }
        finally
        {
            Publisher<ManagerWorkChanged>.Unsubscribe(handleWork);
            Publisher<ManagerRestChanged>.Unsubscribe(handleRest);
        }
    }

    [Fact]
    public void WorkIsPublishedAndMarksThePlay()
    {
        // AppPlayed is cleared first, so the final assertion proves that Work sets it.
        Preferences.Instance.AppPlayed = false;
        var worked = 0;
        Action<ManagerWorked> handle = message => worked++;
        Publisher<ManagerWorked>.Subscribe(handle);
        try
        {
            Manager.Instance.Work();
        }
        finally
        {
            Publisher<ManagerWorked>.Unsubscribe(handle);
        }

        Assert.Equal(1, worked);
        Assert.True(Preferences.Instance.AppPlayed);
    }
}
