/*
 * Selects HomeTab through Dispatch whenever a ProductOpened message arrives; the subscription is
 * never removed here.
 */
using System.Windows.Controls;

using TalvaVel.Common.Extensions;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;

using TalvaVel.DeskRest.Messages;

namespace TalvaVel.DeskRest.Visuals.Components
{
    internal partial class MainComponent : BaseComponent
    {
        public MainComponent()
        {
            InitializeComponent();

            Publisher<ProductOpened>.Subscribe(HandleProductOpened);
        }

        private void HandleProductOpened(ProductOpened message)
        {
            this.Dispatch(() =>
            {
                HomeTab.IsSelected = true;
            });
        }
    }
}
