/*
 * A play/pause toggle whose IsPlaying dependency property decides which of its two child buttons,
 * PlayButton or PauseButton, is visible. Clicking Play raises the bubbling Play routed event and
 * then sets IsPlaying to true, and clicking Pause raises Pause and sets it to false. The property
 * change callback then swaps which button shows. Setting IsPlaying from code or a binding also
 * swaps the buttons but raises neither event.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalvaVel.DeskRest.Visuals.Controls;

internal partial class PlayButtonControl : BaseControl
{
    public static readonly DependencyProperty IsPlayingProperty = DependencyProperty.Register(nameof(IsPlaying), typeof(bool), typeof(PlayButtonControl), new PropertyMetadata(false, OnIsPlayingChanged));

    public static readonly RoutedEvent PauseEvent = EventManager.RegisterRoutedEvent("Pause", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PlayButtonControl));

    public static readonly RoutedEvent PlayEvent = EventManager.RegisterRoutedEvent("Play", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PlayButtonControl));

    public PlayButtonControl()
    {
        InitializeComponent();
        // WPF does not run the change callback for the default false, so the starting visibility
        // (Play shown) is set here.
        UpdateState(IsPlaying);
    }

    public bool IsPlaying
    {
        get => (bool)GetValue(IsPlayingProperty);
        set => SetValue(IsPlayingProperty, value);
    }

    public event RoutedEventHandler Pause
    {
        add => AddHandler(PauseEvent, value);
        remove => RemoveHandler(PauseEvent, value);
    }

    public event RoutedEventHandler Play
    {
        add => AddHandler(PlayEvent, value);
        remove => RemoveHandler(PlayEvent, value);
    }

    private static void OnIsPlayingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is PlayButtonControl pc && e.NewValue is bool isPlaying)
            pc.UpdateState(isPlaying);
    }

    private void UpdateState(bool isPlaying)
    {
        PauseButton.Visibility = isPlaying ? Visibility.Visible : Visibility.Collapsed;
        PlayButton.Visibility = isPlaying ? Visibility.Collapsed : Visibility.Visible;
    }

    private void HandlePlayButtonClick(object sender, RoutedEventArgs e)
    {
        // The event is raised before IsPlaying changes, so handlers still read the old state.
        RaiseEvent(new RoutedEventArgs(PlayEvent));
        IsPlaying = true;
    }

    private void HandlePauseButtonClick(object sender, RoutedEventArgs e)
    {
        RaiseEvent(new RoutedEventArgs(PauseEvent));
        IsPlaying = false;
    }
}
