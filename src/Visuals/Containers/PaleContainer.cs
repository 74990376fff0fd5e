/*
 * A ContentControl subclass that declares no members of its own.
 */
using System.Windows.Controls;

namespace TalvaVel.DeskRest.Visuals.Containers
{
    internal class PaleContainer : ContentControl
    {
    }
}
