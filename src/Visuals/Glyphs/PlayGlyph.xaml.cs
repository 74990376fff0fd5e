/*
 * Code-behind for PlayGlyph that only loads its XAML-defined content through InitializeComponent.
 */
using TalvaVel.DeskRest.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TalvaVel.DeskRest.Visuals.Glyphs;
internal partial class PlayGlyph : BaseGlyph
{
    public PlayGlyph()
    {
        InitializeComponent();
    }

}
