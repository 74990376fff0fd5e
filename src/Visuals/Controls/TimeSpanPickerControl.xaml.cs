/*
 * Hour-and-minute picker that keeps two text boxes, Hours and Minutes, in step with a two-way
 * bindable TimeSpan Value held between 00:00 and 23:59 with zero seconds. Typing or stepping
 * changes a box's text, and TextChanged calls UpdateValue, which parses both boxes, clamps them
 * and assigns Value. The change callback then rewrites the text in two-digit form and raises the
 * bubbling ValueChanged routed event. UpdateText detaches the TextChanged handlers while it
 * writes, so its own edits do not loop back into UpdateValue. Arrow keys, the mouse wheel and the
 * step handlers move a field with wrap-around, and Left/Right move focus between the boxes.
 */
using TalvaVel.DeskRest.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TalvaVel.DeskRest.Visuals.Controls;

internal partial class TimeSpanPickerControl : BaseControl
{
    /// <summary>
    /// Every assigned value, including one from a binding, passes through CoerceValue, so Value
    /// never holds days, seconds or an hour above 23.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(TimeSpan), typeof(TimeSpanPickerControl), new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<TimeSpan>), typeof(TimeSpanPickerControl));

    public TimeSpanPickerControl()
    {
        InitializeComponent();

        // These handlers are attached in code so that UpdateText can detach and reattach exactly
        // these delegates.
        Hours.TextChanged += HandleHoursTextChanged;
        Minutes.TextChanged += HandleMinutesTextChanged;

        // Pushes the boxes' starting text into Value. If that equals the default zero,
        // UpdateValue's else branch still formats the text.
        UpdateValue();
    }

    public TimeSpan Value
    {
        get => (TimeSpan)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public event RoutedPropertyChangedEventHandler<TimeSpan> ValueChanged
    {
        add => AddHandler(ValueChangedEvent, value);
        remove => RemoveHandler(ValueChangedEvent, value);
    }


    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // This callback runs after coercion and only when the coerced value differs, so
        // ValueChanged carries the clamped old and new values.
        var control = (TimeSpanPickerControl)d;
        control.UpdateText((TimeSpan)e.NewValue);

        var args = new RoutedPropertyChangedEventArgs<TimeSpan>((TimeSpan)e.OldValue, (TimeSpan)e.NewValue, ValueChangedEvent);
        control.RaiseEvent(args);
    }

    private static object CoerceValue(DependencyObject d, object baseValue)
    {
        var value = (TimeSpan)baseValue;
        // Days count as hours before clamping: 1 day 2 h 30 min gives 26 hours and 30 minutes,
        // which coerces to 23:30. Negative spans clamp to 00:00.
        var hours = value.Ticks / TimeSpan.TicksPerHour;
        var minutes = value.Minutes;
        return CreateTime(hours, minutes);
    }

    private static TimeSpan CreateTime(long hours, long minutes)
    {
        // Out-of-range parts are clamped, not wrapped, so typed 99 hours and 75 minutes become
        // 23:59.
        hours = Math.Max(0, Math.Min(23, hours));
        minutes = Math.Max(0, Math.Min(59, minutes));
        return new TimeSpan((int)hours, (int)minutes, 0);
    }

    private void UpdateText(TimeSpan value)
    {
        // A box that already parses to the right number, such as "7" for 7 hours, is left as
        // typed. Otherwise the box is rewritten with its handler detached, so the write does not
        // re-enter UpdateValue.
        if (!int.TryParse(Hours.Text, out int hours) || hours != value.Hours)
        {
            Hours.TextChanged -= HandleHoursTextChanged;
            Hours.Text = value.Hours.ToString("D2");
            Hours.TextChanged += HandleHoursTextChanged;
        }

        if (!int.TryParse(Minutes.Text, out int minutes) || minutes != value.Minutes)
        {
            Minutes.TextChanged -= HandleMinutesTextChanged;
            Minutes.Text = value.Minutes.ToString("D2");
            Minutes.TextChanged += HandleMinutesTextChanged;
        }
    }

    private void HandleHoursTextChanged(object sender, TextChangedEventArgs e)
    {
        UpdateValue();
    }

    private void HandleMinutesTextChanged(object sender, TextChangedEventArgs e)
    {
        UpdateValue();
    }

    private void UpdateValue()
    {
        // Empty text counts as zero. So does a digit string too long for int, such as
        // "99999999999", because TryParse fails on it.
        var hours = int.TryParse(Hours.Text, out int h) ? h : 0;
        var minutes = int.TryParse(Minutes.Text, out int m) ? m : 0;
        var newVal = CreateTime(hours, minutes);

        // When the parsed time equals Value, no change callback fires. Text such as "99", which
        // clamps to the current 23, is therefore reformatted to "23" in the else branch.
        if (Value != newVal)
            Value = newVal;
        else
            UpdateText(newVal);
    }

    /// <summary>
    /// Marking the input handled keeps any composition containing a non-digit out of the box.
    /// </summary>
    private void HandlePreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        var text = e.Text;
        for (int n = 0; n < text.Length; n++)
        {
            if (!Char.IsDigit(text[n]))
            {
                e.Handled = true;
                return;
            }
        }
    }

    /// <summary>
    /// Each handled key is marked Handled so the TextBox does not process it too.
    /// </summary>
    private void HandleHoursKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Right)
        {
            Minutes.Focus();
            Minutes.SelectAll();
            e.Handled = true;
        }
        else if (e.Key == Key.Up)
        {
            HandleHoursUpClick(sender, e);
            e.Handled = true;
        }
        else if (e.Key == Key.Down)
        {
            HandleHoursDownClick(sender, e);
            e.Handled = true;
        }
    }

    private void HandleMinutesKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Left)
        {
            Hours.Focus();
            Hours.SelectAll();
            e.Handled = true;
        }
        else if (e.Key == Key.Up)
        {
            HandleMinutesUpClick(sender, e);
            e.Handled = true;
        }
        else if (e.Key == Key.Down)
        {
            HandleMinutesDownClick(sender, e);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Only a focused box reacts. Each wheel event steps by one whatever the size of Delta.
    /// </summary>
    private void HandleHoursMouseWheel(object sender, MouseWheelEventArgs e)
    {
        var tb = sender as TextBox;
        if (tb != null && tb.IsFocused)
        {
            if (e.Delta > 0)
            {
                HandleHoursUpClick(sender, e);
            }
            else if (e.Delta < 0)
            {
                HandleHoursDownClick(sender, e);
            }
        }
    }

    private void HandleMinutesMouseWheel(object sender, MouseWheelEventArgs e)
    {
        var tb = sender as TextBox;
        if (tb != null && tb.IsFocused)
        {
            if (e.Delta > 0)
            {
                HandleMinutesUpClick(sender, e);
            }
            else if (e.Delta < 0)
            {
                HandleMinutesDownClick(sender, e);
            }
        }
    }

    /// <summary>
    /// Selecting the whole field on focus lets the next typed digits replace it.
    /// </summary>
    private void HandleGotFocus(object sender, RoutedEventArgs e)
    {
        var box = sender as TextBox;
        if (box != null)
            box.SelectAll();
    }

    /// <summary>
    /// Nothing happens if the text does not parse. Otherwise 23 steps up to 00, and the new text
    /// fires TextChanged, which updates Value.
    /// </summary>
    private void HandleHoursUpClick(object sender, RoutedEventArgs e)
    {
        if (int.TryParse(Hours.Text, out int result))
        {
            result = (result + 1) % 24;
            Hours.Text = result.ToString("D2");
        }
    }

    private void HandleHoursDownClick(object sender, RoutedEventArgs e)
    {
        if (int.TryParse(Hours.Text, out int result))
        {
            // Adding 24 before the modulo keeps the result non-negative: 00 steps down to (0 - 1 +
            // 24) % 24 = 23.
            result = (result - 1 + 24) % 24;
            Hours.Text = result.ToString("D2");
        }
    }

    private void HandleMinutesUpClick(object sender, RoutedEventArgs e)
    {
        if (int.TryParse(Minutes.Text, out int result))
        {
            // Minutes wrap the same way at 60: 59 steps up to 00.
            result = (result + 1) % 60;
            Minutes.Text = result.ToString("D2");
        }
    }

    private void HandleMinutesDownClick(object sender, RoutedEventArgs e)
    {
        if (int.TryParse(Minutes.Text, out int result))
        {
            // Adding 60 first keeps the result non-negative, so 00 steps down to 59.
            result = (result - 1 + 60) % 60;
            Minutes.Text = result.ToString("D2");
        }
    }
}
