/*
 * Drives the work countdown: a CountdownTimer seeded from Manager.WorkInterval shows its remaining
 * time in WorkTime and calls Manager.Rest when it runs out, which the rest countdown listens for.
 * The countdown starts on ManagerWorked, follows ManagerWorkChanged, and is reset when the product
 * or service is reported disabled.
 */
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Messages;
using TalvaVel.DeskRest.Utilities;
using System;
using static TalvaVel.Common.Extensions.DispatcherObjectExtension;

namespace TalvaVel.DeskRest.Visuals.Components;

/// <summary>
///     Interaction logic for WorkComponent.xaml
/// </summary>
internal partial class WorkComponent
{
    private readonly CountdownTimer _timer = new();

    /// <summary>
    ///     Initializes a new instance of the <see cref="WorkComponent" /> class.
    /// </summary>
    public WorkComponent()
    {
        InitializeComponent();

        _timer.Completed += HandleTimerCompleted;
        _timer.Prepared += HandleTimerPrepared;
        _timer.Ticked += HandleTimerTick;
        // Set after the handlers are attached, because the Time setter resets the timer and raises
        // Prepared, which writes the starting interval to WorkTime.
        _timer.Time = Manager.Instance.WorkInterval;

        Publisher<ManagerWorkChanged>.Subscribe(HandleWorkChanged);
        Publisher<ManagerWorked>.Subscribe(HandleWorked);
        Publisher<ProductToggled>.Subscribe(HandleProductToggled);
        Publisher<ServiceToggled>.Subscribe(HandleServiceToggled);
    }

    private void HandleTimerCompleted(object sender, EventArgs e)
    {
        // With the default one second interval and a 25 minute work time, this runs after 1500
        // ticks, once Reset has put WorkTime back to 25 minutes.
        Manager.Instance.Rest();
    }

    private void HandleTimerPrepared(object sender, CountdownEventArgs e)
    {
        _ = this.Dispatch(() => { WorkTime.Value = e.Remaining; });
    }

    private void HandleTimerTick(object sender, CountdownEventArgs e)
    {
        _ = this.Dispatch(() => { WorkTime.Value = e.Remaining; });
    }

    private void HandleWorkChanged(ManagerWorkChanged message)
    {
        _ = this.Dispatch(() => { _timer.Time = message.Interval; });
    }

    private void HandleWorked(ManagerWorked message)
    {
        _ = this.Dispatch(() =>
        {
            _timer.Start();
            Play.IsPlaying = true;
        });
    }

    private void HandleProductToggled(ProductToggled message)
    {
        _ = this.Dispatch(() =>
        {
            if (!message.Enabled)
            {
                _timer.Reset();
                Play.IsPlaying = false;
            }
        });
    }

    private void HandleServiceToggled(ServiceToggled message)
    {
        _ = this.Dispatch(() =>
        {
            // Only a disable message acts; an enable message leaves a running countdown untouched.
            if (!message.Enabled)
            {
                _timer.Reset();
                Play.IsPlaying = false;
            }
        });
    }

    private void HandlePlayClick(object sender, System.Windows.RoutedEventArgs e)
    {
        _timer.Start();
    }

    private void HandlePauseClick(object sender, System.Windows.RoutedEventArgs e)
    {
        // Stop keeps the remaining time, so Play resumes from where it paused. Reset is what
        // restores the full interval.
        _timer.Stop();
    }

    private void HandleResetClick(object sender, System.Windows.RoutedEventArgs e)
    {
        _timer.Reset();
        Play.IsPlaying = false;
    }

    private void HandleReturnClick(object sender, System.Windows.RoutedEventArgs e)
    {
        _timer.Reset();
        Play.IsPlaying = false;
        Manager.Instance.Begin();
    }
}
