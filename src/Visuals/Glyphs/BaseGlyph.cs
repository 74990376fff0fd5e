/*
 * A UserControl subclass that adds no members of its own.
 */
using System.Windows.Controls;

namespace TalvaVel.DeskRest.Visuals.Glyphs;

internal class BaseGlyph : UserControl
{
}
