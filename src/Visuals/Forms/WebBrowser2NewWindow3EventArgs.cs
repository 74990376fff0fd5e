/*
 * Event data and handler for a new-window request: the target URL, and a Cancel flag returned to
 * the browser.
 */
using System;

namespace TalvaVel.DeskRest.Visuals.Forms;

internal delegate void WebBrowser2NewWindow3EventHandler(object sender, WebBrowser2NewWindow3EventArgs e);

internal class WebBrowser2NewWindow3EventArgs : EventArgs
{
    public WebBrowser2NewWindow3EventArgs(string url)
    {
        Url = url;
    }

    public string Url { get; }

    public bool Cancel { get; set; }
}
