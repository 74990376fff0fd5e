using System.Windows;

namespace TalvaVel.DeskRest.Resources;

/// <summary>
///     The application's theme.
/// </summary>
internal partial class Theme : ResourceDictionary
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="Theme" /> class.
    /// </summary>
    public Theme()
    {
        InitializeComponent();
    }
}
