/*
 * When loaded, calls WebContent.Restart and sends any exception to Logger.Error, so a failure
 * there never leaves the Loaded handler.
 */
using System;
using System.Windows;

using TalvaVel.Common.Utilities;

namespace TalvaVel.DeskRest.Visuals.Components
{
    internal partial class AboutComponent : BaseComponent
    {
        public AboutComponent()
        {
            InitializeComponent();
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                WebContent.Restart();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }
    }
}
