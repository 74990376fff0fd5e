/*
 * Web view that picks its engine once, at construction: a WebViewControl when the WebView2 runtime
 * is available, otherwise the WebBrowserControl. A one-way binding feeds this control's Source
 * into the chosen engine's Source property. A navigation to a host other than Source's host, and
 * any request for a new window, is cancelled, and the URL goes to the system shell when its scheme
 * is http, https or mailto. Restart makes whichever engine is present load again.
 */
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Visuals.Forms;
using Microsoft.Web.WebView2.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;

namespace TalvaVel.DeskRest.Visuals.Controls;

internal class WebControl : ContentControl
{
    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(WebControl), new PropertyMetadata(null));

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public WebControl()
    {
        // One binding object is built here and applied to whichever engine is created below.
        var binding = new System.Windows.Data.Binding
        {
            Source = this,
            Path = new PropertyPath("Source"),
            Mode = System.Windows.Data.BindingMode.OneWay
        };

        if (WebView2Runtime.Available)
        {

            var webView = new WebViewControl();
            Content = webView;

            webView.NavigationStarting += HandleWebViewNavigationStarting;
            webView.NewWindowRequested += HandleWebViewNewWindowRequested;

            webView.SetBinding(WebViewControl.SourceProperty, binding);
        }
        else
        {
            var browser = new WebBrowserControl();
            Content = browser;

            browser.Navigating += HandleWebBrowserNavigating;
            browser.NavigateError += HandleWebBrowserNavigateError;
            browser.NewWindow3 += HandleWebBrowserNewWindow3;

            browser.SetBinding(WebBrowserControl.SourceProperty, binding);
        }
    }

    public void Restart()
    {
        if (Content is WebViewControl webView)
        {
            webView.Reload();
        }
        else if (Content is WebBrowserControl browser)
        {
            browser.Reload();
        }
    }

    private static void OpenExternal(string url)
    {
        var uri = new Uri(url);
        // UseShellExecute opens the link in its default handler, and other schemes are ignored. An
        // unparseable or relative URL makes new Uri throw, and every caller swallows that throw.
        if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto)
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
    }

    private void HandleWebBrowserNavigateError(object sender, WebBrowser2NavigateErrorEventArgs e)
    {
        e.Cancel = true;
    }

    private void HandleWebBrowserNavigating(object sender, WinForms.WebBrowserNavigatingEventArgs e)
    {
        try
        {
            // If Source is null or not absolute, new Uri throws and the empty catch lets the
            // navigation go ahead. Links on the same host stay in the control.
            var baseUri = new Uri(Source);
            if (baseUri.Host != e.Url.Host)
            {
                OpenExternal(e.Url.ToString());
                // Cancel follows OpenExternal, so if starting the external handler throws, the
                // navigation continues inside the control.
                e.Cancel = true;
            }
        }
        catch
        {
        }
    }

    private void HandleWebBrowserNewWindow3(object sender, WebBrowser2NewWindow3EventArgs e)
    {
        try
        {
            // A URL with an unsupported scheme is not opened but is still cancelled. A URL that
            // fails to parse leaves the new window uncancelled.
            OpenExternal(e.Url);
            e.Cancel = true;
        }
        catch
        {
        }
    }

    private void HandleWebViewNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
    {
        try
        {
            // The host check matches the WebBrowser path. A target that fails to parse, such as a
            // relative URI, lets the navigation proceed.
            var baseUri = new Uri(Source);
            var targetUri = new Uri(e.Uri);
            if (baseUri.Host != targetUri.Host)
            {
                OpenExternal(e.Uri);
                e.Cancel = true;
            }
        }
        catch
        {
        }

    }

    private void HandleWebViewNewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
    {
        try
        {
            OpenExternal(e.Uri);
            // Setting Handled stops WebView2 from opening its own window, and it is only reached
            // when OpenExternal did not throw.
            e.Handled = true;
        }
        catch
        {
        }
    }
}
