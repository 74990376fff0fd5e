/*
 * Event data and handler for a failed navigation: the URL, and a Cancel flag that WebBrowser2
 * returns to the browser.
 */
using System;

namespace TalvaVel.DeskRest.Visuals.Forms;

internal delegate void WebBrowser2NavigateErrorEventHandler(object sender, WebBrowser2NavigateErrorEventArgs e);

internal class WebBrowser2NavigateErrorEventArgs : EventArgs
{
    public WebBrowser2NavigateErrorEventArgs(string url)
    {
        Url = url;
    }

    public string Url { get; }

    public bool Cancel { get; set; }
}
