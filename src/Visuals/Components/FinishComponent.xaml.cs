/*
 * Two click handlers call the shared Manager.Instance: the play handler calls Work and the return
 * handler calls Begin, with nothing else done here.
 */
using System.Windows;
using System.Windows.Controls;

using TalvaVel.DeskRest.Utilities;

namespace TalvaVel.DeskRest.Visuals.Components
{
    internal partial class FinishComponent : BaseComponent
    {
        public FinishComponent()
        {
            InitializeComponent();
        }

        private void HandlePlayClick(object sender, RoutedEventArgs e)
        {
            Manager.Instance.Work();
        }

        private void HandleReturnClick(object sender, RoutedEventArgs e)
        {
            Manager.Instance.Begin();
        }
    }
}
