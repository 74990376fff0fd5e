/*
 * Base class for the app's user controls that gives every derived control an inherited default
 * foreground, taken from the "Brush.EerieBlack" application resource or black when that resource
 * is missing or not a Brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalvaVel.DeskRest.Visuals.Controls;

internal class BaseControl : UserControl
{
    static BaseControl()
    {
        Control.ForegroundProperty.OverrideMetadata(typeof(BaseControl), new FrameworkPropertyMetadata(GetDefaultForeground(), FrameworkPropertyMetadataOptions.Inherits));
    }

    private static Brush GetDefaultForeground()
    {
        var brush = Application.Current.Resources["Brush.EerieBlack"] as Brush;
        return brush ?? Brushes.Black;
    }
}
