/*
 * Lets the user edit the work and break intervals, which are stored through Manager, and start the
 * work phase with Manager.Work.
 */
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Utilities;
using System;
using System.Windows;

namespace TalvaVel.DeskRest.Visuals.Components;

/// <summary>
///     Interaction logic for StartComponent.xaml
/// </summary>
internal partial class StartComponent
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="StartComponent" /> class.
    /// </summary>
    public StartComponent()
    {
        InitializeComponent();

        Break.Value = Manager.Instance.RestInterval;
        Work.Value = Manager.Instance.WorkInterval;
    }

    private void HandleWorkValueChanged(object sender, RoutedPropertyChangedEventArgs<TimeSpan> e)
    {
        // Start stays disabled unless both values are above zero. For example, a 5 minute break
        // with a 0 minute work interval leaves it off, because a zero interval would make
        // CountdownTimer.Start complete at once.
        Start.IsEnabled = Break.Value > TimeSpan.Zero && Work.Value > TimeSpan.Zero;

        // Writing only on change avoids an extra ManagerWorkChanged, which the setter sends on
        // every set.
        if (Manager.Instance.WorkInterval != Work.Value)
        {
            Manager.Instance.WorkInterval = Work.Value;
        }
    }

    private void HandleBreakValueChanged(object sender, RoutedPropertyChangedEventArgs<TimeSpan> e)
    {
        Start.IsEnabled = Break.Value > TimeSpan.Zero && Work.Value > TimeSpan.Zero;

        if (Manager.Instance.RestInterval != Break.Value)
        {
            Manager.Instance.RestInterval = Break.Value;
        }
    }

    private void HandleStartClick(object sender, RoutedEventArgs e)
    {
        Manager.Instance.Work();
    }
}
