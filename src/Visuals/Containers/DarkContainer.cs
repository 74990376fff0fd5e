/*
 * Adds no members to ContentControl; only its type differs.
 */
using System.Windows.Controls;

namespace TalvaVel.DeskRest.Visuals.Containers
{
    class DarkContainer : ContentControl
    {
    }
}
