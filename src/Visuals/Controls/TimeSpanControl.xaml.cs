/*
 * Read-only display that writes a TimeSpan Value into the Time text element as hh:mm:ss and
 * refreshes it from the property change callback.
 */
using System;
using System.Windows;

namespace TalvaVel.DeskRest.Visuals.Controls;

internal partial class TimeSpanControl : BaseControl
{
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(TimeSpan), typeof(TimeSpanControl), new PropertyMetadata(TimeSpan.Zero, OnValueChanged));

    public TimeSpanControl()
    {
        InitializeComponent();
        // The change callback does not run for the default zero value, so the first text is
        // written here.
        UpdateText(TimeSpan.Zero);
    }

    public TimeSpan Value
    {
        get => (TimeSpan)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TimeSpanControl tc && e.NewValue is TimeSpan ts)
            tc.UpdateText(ts);
    }

    private void UpdateText(TimeSpan value)
    {
        // Hours come from the total ticks rather than the Hours component, so days roll into the
        // hour count: 1 day 2 h 3 min 4 s shows 26:03:04.
        var hours = value.Ticks / TimeSpan.TicksPerHour;
        Time.Text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, value.Minutes, value.Seconds);
    }
}
