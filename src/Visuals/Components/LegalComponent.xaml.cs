/*
 * Builds its XAML and, on Loaded, calls WebContent.Restart, logging any exception instead of
 * letting it leave the event handler.
 */
using System;
using System.Windows;

using TalvaVel.Common.Utilities;

namespace TalvaVel.DeskRest.Visuals.Components
{
    /// <summary>
    /// Interaction logic for LegalComponent.xaml
    /// </summary>
    internal partial class LegalComponent : BaseComponent
    {
        public LegalComponent()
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
