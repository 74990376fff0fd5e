/*
 * Its only behaviour is the enable button: a click calls Product.Enable, with no error handling
 * around the call.
 */
using System.Windows;
using System.Windows.Controls;

using TalvaVel.Common.Utilities;

namespace TalvaVel.DeskRest.Visuals.Components
{
    internal partial class PassiveComponent : BaseComponent
    {
        public PassiveComponent()
        {
            InitializeComponent();
        }

        private void HandleEnableClick(object sender, RoutedEventArgs e)
        {
            Product.Enable();
        }
    }
}
