/*
 * Holds the single shared Manager, which stores the work and rest intervals in Preferences and
 * turns each phase change into a published message. The setters write the preference, then publish
 * a change message carrying the new value. Begin, Work, Rest and End only publish their own
 * message, and Work first records usage tracking. Components subscribe to these messages, so
 * calling a method here is how one phase hands control to the next.
 */
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Messages;
using System;

namespace TalvaVel.DeskRest.Utilities;

/// <summary>
///     Represents the product manager.
/// </summary>
internal class Manager
{
    private static readonly object _guard;

    static Manager()
    {
        // The guard is assigned before Instance is created, so the lock object exists by the time
        // any instance member can run.
        _guard = new object();
        Instance = new Manager();
    }

    private Manager()
    {
    }

    /// <summary>
    ///     Gets the instance.
    /// </summary>
    public static Manager Instance { get; }

    /// <summary>
    ///     Gets or sets the rest interval.
    /// </summary>
    public TimeSpan RestInterval
    {
        get
        {
            lock (_guard)
            {
                return Preferences.Instance.AppRestInterval;
            }
        }
        set
        {
            lock (_guard)
            {
                // The value is written and ManagerRestChanged is published while the lock is held,
                // and the message goes out on every set, even when the value is unchanged.
                Preferences.Instance.AppRestInterval = value;

                OnRestChanged(new ManagerRestChanged(value));
            }
        }
    }

    /// <summary>
    ///     Gets or sets the work interval.
    /// </summary>
    public TimeSpan WorkInterval
    {
        get
        {
            lock (_guard)
            {
                return Preferences.Instance.AppWorkInterval;
            }
        }
        set
        {
            lock (_guard)
            {
                Preferences.Instance.AppWorkInterval = value;

                OnWorkChanged(new ManagerWorkChanged(value));
            }
        }
    }

    /// <summary>
    ///     Begins the products.
    /// </summary>
    public void Begin()
    {
        OnBegan(new ManagerBegan());
    }

    /// <summary>
    ///     Ends the product.
    /// </summary>
    public void End()
    {
        OnEnded(new ManagerEnded());
    }

    /// <summary>
    ///     Rests the product.
    /// </summary>
    public void Rest()
    {
        OnRested(new ManagerRested());
    }

    /// <summary>
    ///     Works the product.
    /// </summary>
    public void Work()
    {
        // Tracking runs before ManagerWorked is published, and its failures are logged inside
        // TrackAppPlayed, so they never stop the message.
        TrackAppPlayed();

        OnWorked(new ManagerWorked());
    }

    private void TrackAppPlayed()
    {
        try
        {
            // On the first call ever, both events are recorded and AppPlayed is set, so later
            // calls record only AppPlayed.
            if (!Preferences.Instance.AppPlayed)
            {
                Tracker.RecordCustomEvent("AppPlayedFirst");
                Preferences.Instance.AppPlayed = true;
            }

            Tracker.RecordCustomEvent("AppPlayed");
        }
        catch (Exception e)
        {
            Logger.Error(e);
        }
    }

    private void OnBegan(ManagerBegan message)
    {
        Publisher<ManagerBegan>.Publish(message);
    }

    private void OnEnded(ManagerEnded message)
    {
        Publisher<ManagerEnded>.Publish(message);
    }

    private void OnRested(ManagerRested message)
    {
        Publisher<ManagerRested>.Publish(message);
    }

    private void OnWorked(ManagerWorked message)
    {
        Publisher<ManagerWorked>.Publish(message);
    }

    private void OnRestChanged(ManagerRestChanged message)
    {
        Publisher<ManagerRestChanged>.Publish(message);
    }

    private void OnWorkChanged(ManagerWorkChanged message)
    {
        Publisher<ManagerWorkChanged>.Publish(message);
    }
}
