/*
 * Handles the service component's link and agree actions: links open through the shell, and
 * agreeing asks Service to enable itself. Any exception on either path is logged and swallowed.
 */
using TalvaVel.Common.Utilities;
using System;
using System.Diagnostics;
using Service = TalvaVel.Common.Utilities.Service;

namespace TalvaVel.DeskRest.Visuals.Components;

/// <summary>
///     Interaction logic for ServiceComponent.xaml
/// </summary>
internal partial class ServiceComponent
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ServiceComponent" /> class.
    /// </summary>
    public ServiceComponent()
    {
        InitializeComponent();
    }

    private void HandleRequestNavigate(object sender,
        System.Windows.Navigation.RequestNavigateEventArgs e)
    {
        try
        {
            _ = Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            // Handled is set only after the process starts, so if Process.Start throws, the
            // navigation is left unhandled.
            e.Handled = true;
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
        }
    }

    private void HandleAgreeClick(object sender, System.Windows.RoutedEventArgs e)
    {
        try
        {
            _ = Service.Enable();
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
        }
    }
}
