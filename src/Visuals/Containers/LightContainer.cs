/*
 * A ContentControl subclass with no members of its own.
 */
using System.Windows.Controls;

namespace TalvaVel.DeskRest.Visuals.Containers
{
    class LightContainer : ContentControl
    {
    }
}
