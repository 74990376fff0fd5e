/*
 * Gives every component deriving from BaseComponent a default Foreground that child elements
 * inherit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalvaVel.DeskRest.Visuals.Components
{
    internal class BaseComponent : UserControl
    {
        /// <summary>
        /// Runs once, before the type is first used, so the brush is read from application
        /// resources only then; a missing key or a non-Brush value falls back to black.
        /// </summary>
        static BaseComponent()
        {
            Control
                .ForegroundProperty
                .OverrideMetadata(
                    typeof(BaseComponent),
                    new FrameworkPropertyMetadata(
                        GetDefaultForeground(),
                        FrameworkPropertyMetadataOptions.Inherits));
        }

        private static Brush GetDefaultForeground()
        {
            return Application
                .Current
                .Resources["Brush.EerieBlack"] as Brush ?? Brushes.Black;
        }
    }
}
