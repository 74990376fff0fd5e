/*
 * Shows the tab for the manager's current stage. The constructor subscribes one handler per
 * manager message, and each handler selects StartTab, WorkTab, RestTab or FinishTab through
 * Dispatch. Subscriptions are made once per instance and are not removed here.
 */
using System.Windows;
using System.Windows.Controls;

using TalvaVel.Common.Extensions;
using TalvaVel.Common.Utilities;

using TalvaVel.DeskRest.Messages;

namespace TalvaVel.DeskRest.Visuals.Components
{
    internal partial class ActiveComponent : BaseComponent
    {
        public ActiveComponent()
        {
            InitializeComponent();

            Publisher<ManagerBegan>.Subscribe(HandleBegan);
            Publisher<ManagerWorked>.Subscribe(HandleWorked);
            Publisher<ManagerRested>.Subscribe(HandleRested);
            Publisher<ManagerEnded>.Subscribe(HandleEnded);
        }

        private void HandleBegan(ManagerBegan began)
        {
            this.Dispatch(() =>
            {
                StartTab.IsSelected = true;
            });
        }

        private void HandleWorked(ManagerWorked worked)
        {
            this.Dispatch(() =>
            {
                WorkTab.IsSelected = true;
            });
        }

        private void HandleRested(ManagerRested rested)
        {
            this.Dispatch(() =>
            {
                RestTab.IsSelected = true;
            });

            // Runs after the Dispatch call, not inside it, so Product.Open is called on whichever
            // thread delivered ManagerRested, once per message.
            Product.Open();
        }

        private void HandleEnded(ManagerEnded ended)
        {
            this.Dispatch(() =>
            {
                FinishTab.IsSelected = true;
            });
        }
    }
}
