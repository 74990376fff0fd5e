using System.Runtime.InteropServices;

namespace TalvaVel.DeskRest.Visuals.Forms;

/// <summary>
///     The browser's event interface, as far as WebBrowser2 listens to it; public so that COM can call the sink through it.
/// </summary>
[ComImport]
[Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface DWebBrowserEvents2
{
    [DispId(271)]
    void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object browser, [In] ref object url, [In] ref object frame, [In] ref object status, [In, Out] ref bool cancel);

    [DispId(273)]
    void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object browser, [In, Out] ref bool cancel, [In] uint flags, [In, MarshalAs(UnmanagedType.BStr)] string context, [In, MarshalAs(UnmanagedType.BStr)] string url);
}
