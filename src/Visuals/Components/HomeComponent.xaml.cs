/*
 * Keeps two views in step with outside state. Tabs shows ContentTab while Service is enabled and
 * ServiceTab otherwise, and the Startup checkbox both mirrors and edits Launcher.Enabled. Messages
 * update the view through Dispatch; a user click writes Launcher.Enabled, and if that write fails
 * it is logged and the box is reset to the real value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TalvaVel.Common.Extensions;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;

namespace TalvaVel.DeskRest.Visuals.Components
{
    internal partial class HomeComponent : BaseComponent
    {
        public HomeComponent()
        {
            InitializeComponent();

            Publisher<ServiceToggled>.Subscribe(HandleServiceToggled);
            Publisher<LauncherToggled>.Subscribe(HandleStartupToggled);

            // The initial value is set before the handlers are attached, so showing the current
            // state doesn't write it back to Launcher.
            Startup.IsChecked = Launcher.Enabled;
            Startup.Checked += HandleStartupChecked;
            Startup.Unchecked += HandleStartupUnchecked;

            Tabs.SelectedItem = Service.Enabled ? ContentTab : ServiceTab;
        }

        private void HandleServiceToggled(ServiceToggled message)
        {
            this.Dispatch(() =>
            {
                Tabs.SelectedItem = message.Enabled ? ContentTab : ServiceTab;
            });
        }

        private void HandleStartupToggled(LauncherToggled message)
        {
            this.Dispatch(() =>
            {
                RefreshStartup(message.Enabled);
            });
        }

        private void HandleStartupChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                Launcher.Enabled = true;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);

                // Example: the check fails while Launcher.Enabled stays false, so the box is
                // quietly unchecked again to match.
                RefreshStartup(Launcher.Enabled);
            }
        }

        private void HandleStartupUnchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                Launcher.Enabled = false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);

                RefreshStartup(Launcher.Enabled);
            }
        }

        /// <summary>
        /// The handlers are detached during the change so a programmatic update never calls the
        /// Launcher.Enabled setter again. IsChecked is nullable, so a null state also counts as
        /// different and is replaced.
        /// </summary>
        private void RefreshStartup(bool enabled)
        {
            if (Startup.IsChecked != enabled)
            {
                Startup.Checked -= HandleStartupChecked;
                Startup.Unchecked -= HandleStartupUnchecked;

                Startup.IsChecked = enabled;

                Startup.Checked += HandleStartupChecked;
                Startup.Unchecked += HandleStartupUnchecked;
            }
        }
    }
}
