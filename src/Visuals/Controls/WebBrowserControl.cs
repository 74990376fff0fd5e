/*
 * WPF wrapper that hosts a WinForms WebBrowser2 in a WindowsFormsHost and drives it through a
 * Source dependency property and a few navigation methods. The browser is created with its context
 * menu, script error dialogs and shortcut keys turned off. Its five events are re-raised from this
 * control with the browser's own sender and arguments, so subscribers can cancel navigations
 * through the forwarded args.
 */
using TalvaVel.DeskRest.Visuals.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using WinForms = System.Windows.Forms;

namespace TalvaVel.DeskRest.Visuals.Controls;

internal class WebBrowserControl : ContentControl
{

    /// <summary>
    /// A change to Source navigates at once through OnSourceChanged. Assigning the same string
    /// again does not navigate.
    /// </summary>
    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(WebBrowserControl), new PropertyMetadata(null, OnSourceChanged));
    private readonly WebBrowser2 _browser;

    public event WinForms.WebBrowserDocumentCompletedEventHandler? DocumentCompleted;
    public event WinForms.WebBrowserNavigatedEventHandler? Navigated;
    public event WinForms.WebBrowserNavigatingEventHandler? Navigating;
    public event WebBrowser2NavigateErrorEventHandler? NavigateError;
    public event WebBrowser2NewWindow3EventHandler? NewWindow3;

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public WebBrowserControl()
    {
        var host = new WindowsFormsHost();

        _browser = new WebBrowser2();
        _browser.IsWebBrowserContextMenuEnabled = false;
        _browser.ScriptErrorsSuppressed = true;
        _browser.WebBrowserShortcutsEnabled = false;

        // Each lambda forwards to this control's event only when it has subscribers.
        _browser.DocumentCompleted += (s, e) => DocumentCompleted?.Invoke(s, e);
        _browser.Navigated += (s, e) => Navigated?.Invoke(s, e);
        _browser.Navigating += (s, e) => Navigating?.Invoke(s, e);
        _browser.NavigateError += (s, e) => NavigateError?.Invoke(s, e);
        _browser.NewWindow3 += (s, e) => NewWindow3?.Invoke(s, e);

        host.Child = _browser;
        Content = host;
    }

    public void Navigate(string target)
    {
        _browser.Navigate(target);
    }

    public void NavigateToString(string content)
    {
        // The HTML is shown without changing Source, so a later Reload goes back to Source and not
        // to this content.
        _browser.DocumentText = content;
    }

    public void Refresh()
    {
        _browser.Refresh();
    }

    /// <summary>
    /// Unlike Refresh, which the browser applies to its current document, Reload navigates to
    /// Source again.
    /// </summary>
    public void Reload()
    {
        _browser.Navigate(Source);
    }

    private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (WebBrowserControl)d;
        control.Navigate(e.NewValue as string);
    }
}
