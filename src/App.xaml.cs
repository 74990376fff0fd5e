/*
 * On startup, builds Settings from fixed names, Preferences and the config file's appSettings,
 * then creates the main window and tray icon and opens the product inside the Supervisor's
 * Supervise call. A LocalException from that call shuts the application down. On exit, the tray
 * icon is disposed first and then the supervisor.
 */
using System.Configuration;
using System.Windows;
using TalvaVel.Common;
using TalvaVel.Common.Exceptions;
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Utilities;
using TalvaVel.DeskRest.Visuals;

namespace TalvaVel.DeskRest;

/// <summary>
///     Interaction logic for App.xaml
/// </summary>
internal partial class App : Application
{
    private Supervisor _supervisor;
    private TrayIcon _trayIcon;

    private void HandleStartup(object sender, StartupEventArgs e)
    {
        var settings = new Settings
        {
            AppId = "TalvaVel.DeskRest.7C1E5A3B",
            AppName = "DeskRest",
            AppPreferences = Preferences.Instance,
            LoggerDsn = ConfigurationManager.AppSettings["LoggerDsn"],
            ServiceKey = ConfigurationManager.AppSettings["ServiceKey"],
            TrackerKey = ConfigurationManager.AppSettings["TrackerKey"],
            TrackerUrl = ConfigurationManager.AppSettings["TrackerUrl"]
        };

        _supervisor = new Supervisor(settings);
        try
        {
            _supervisor.Supervise(() =>
            {
                MainWindow = new MainWindow();
                _trayIcon = new TrayIcon();

                Product.Open();
            });
        }
        catch (LocalException)
        {
            Shutdown();
        }
    }

    private void HandleExit(object sender, ExitEventArgs e)
    {
        // The null checks cover an exit after a failed startup that left these unassigned.
        _trayIcon?.Dispose();
        _supervisor?.Dispose();
    }
}
