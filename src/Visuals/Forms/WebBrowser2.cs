/*
 * Extends the WinForms WebBrowser with a second COM event sink on DWebBrowserEvents2. Navigation
 * errors and new-window requests then surface as .NET events, and each event's Cancel flag is
 * passed back to the browser. This sink is connected after the base sink and disconnected before
 * it.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TalvaVel.DeskRest.Visuals.Forms;

/// <summary>
///     A web browser that also raises the NavigateError and NewWindow3 events of DWebBrowserEvents2.
/// </summary>
internal class WebBrowser2 : WebBrowser
{
    private AxHost.ConnectionPointCookie _cookie;

    public event WebBrowser2NavigateErrorEventHandler NavigateError;

    public event WebBrowser2NewWindow3EventHandler NewWindow3;

    protected override void CreateSink()
    {
        base.CreateSink();

        // The cookie keeps this second connection so DetachSink can disconnect it.
        _cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, new Sink(this), typeof(DWebBrowserEvents2));
    }

    protected override void DetachSink()
    {
        _cookie?.Disconnect();
        _cookie = null;

        base.DetachSink();
    }

    protected virtual void OnNavigateError(WebBrowser2NavigateErrorEventArgs e)
    {
        NavigateError?.Invoke(this, e);
    }

    protected virtual void OnNewWindow3(WebBrowser2NewWindow3EventArgs e)
    {
        NewWindow3?.Invoke(this, e);
    }

    /// <summary>
    /// StandardOleMarshalObject routes COM calls to the thread that created the sink, and
    /// ClassInterfaceType.None exposes only the event interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    private class Sink : StandardOleMarshalObject, DWebBrowserEvents2
    {
        private readonly WebBrowser2 _browser;

        public Sink(WebBrowser2 browser)
        {
            _browser = browser;
        }

        public void NavigateError(object browser, ref object url, ref object frame, ref object status, ref bool cancel)
        {
            // A URL that is not a string arrives as null.
            var e = new WebBrowser2NavigateErrorEventArgs(url as string);
            _browser.OnNavigateError(e);
            cancel = e.Cancel;
        }

        public void NewWindow3(ref object browser, ref bool cancel, uint flags, string context, string url)
        {
            var e = new WebBrowser2NewWindow3EventArgs(url);
            _browser.OnNewWindow3(e);
            cancel = e.Cancel;
        }
    }
}
