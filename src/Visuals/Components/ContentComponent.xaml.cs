/*
 * Switches between ActiveTab and PassiveTab by product state. The constructor picks a tab from
 * Product.Enabled; each later ProductToggled message reselects through Dispatch, using the flag
 * the message carries rather than rereading Product.
 */
using System.Windows.Controls;

using TalvaVel.Common.Extensions;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;

using TalvaVel.DeskRest.Messages;

namespace TalvaVel.DeskRest.Visuals.Components
{
    internal partial class ContentComponent : BaseComponent
    {
        public ContentComponent()
        {
            InitializeComponent();

            Publisher<ProductToggled>.Subscribe(HandleProductToggled);

            Tabs.SelectedItem = Product.Enabled ? ActiveTab : PassiveTab;
        }

        private void HandleProductToggled(ProductToggled message)
        {
            this.Dispatch(() =>
            {
                Tabs.SelectedItem = message.Enabled ? ActiveTab : PassiveTab;
            });
        }
    }
}
