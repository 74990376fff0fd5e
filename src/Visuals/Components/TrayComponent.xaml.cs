/*
 * Keeps two tray check boxes in step with the product and service state. Allowed reflects
 * Product.Enabled and is usable only while the service is enabled, and Eligible reflects
 * Service.Enabled. User clicks call into Product or Service, and on failure the box is set back to
 * the real state. ProductToggled and ServiceToggled messages update the boxes through Dispatch,
 * and every programmatic change goes through RefreshProduct or RefreshService, which detach the
 * click handlers so the change is not sent back.
 */
using TalvaVel.Common.Extensions;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using System;
using System.Windows;
using static TalvaVel.Common.Extensions.DispatcherObjectExtension;

namespace TalvaVel.DeskRest.Visuals.Components;

/// <summary>
///     Interaction logic for TrayComponent.xaml
/// </summary>
internal partial class TrayComponent
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="TrayComponent" /> class.
    /// </summary>
    public TrayComponent()
    {
        InitializeComponent();

        Publisher<ProductToggled>.Subscribe(HandleProductToggled);
        Publisher<ServiceToggled>.Subscribe(HandleServiceToggled);

        Allowed.IsChecked = Product.Enabled;
        Allowed.IsEnabled = Service.Enabled;
        // Handlers are attached only after the initial IsChecked values are set, so the startup
        // state does not call the setters.
        Allowed.Checked += HandleAllowedChecked;
        Allowed.Unchecked += HandleAllowedUnchecked;

        Eligible.IsChecked = Service.Enabled;
        Eligible.Checked += HandleEligibleChecked;
        Eligible.Unchecked += HandleEligibleUnchecked;
    }

    private void HandleOpenClick(object sender, RoutedEventArgs e)
    {
        Product.Open();
    }

    private void HandleQuitClick(object sender, RoutedEventArgs e)
    {
        Product.Quit();
    }

    private void HandleAllowedChecked(object sender, RoutedEventArgs e)
    {
        try
        {
            Product.Enabled = true;
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            // Product.Enabled is read again so the box shows the state that actually holds after
            // the failed set.
            RefreshProduct(Product.Enabled);
        }
    }

    private void HandleAllowedUnchecked(object sender, RoutedEventArgs e)
    {
        try
        {
            Product.Enabled = false;
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            RefreshProduct(Product.Enabled);
        }
    }

    private void HandleEligibleChecked(object sender, RoutedEventArgs e)
    {
        try
        {
            // A false result from Enable is handled like an exception: the box is reset from
            // Service.Enabled.
            if (!Service.Enable())
            {
                RefreshService(Service.Enabled);
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            RefreshService(Service.Enabled);
        }
    }

    private void HandleEligibleUnchecked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (!Service.Disable())
            {
                RefreshService(Service.Enabled);
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            RefreshService(Service.Enabled);
        }
    }

    private void HandleProductToggled(ProductToggled message)
    {
        _ = this.Dispatch(() => { RefreshProduct(message.Enabled); });
    }

    private void HandleServiceToggled(ServiceToggled message)
    {
        _ = this.Dispatch(() => { RefreshService(message.Enabled); });
    }

    private void RefreshProduct(bool enabled)
    {
        // IsChecked is nullable, so a null state also counts as different and is replaced. The
        // handlers are removed around the assignment so it does not call Product.Enabled again.
        if (Allowed.IsChecked != enabled)
        {
            Allowed.Checked -= HandleAllowedChecked;
            Allowed.Unchecked -= HandleAllowedUnchecked;
            Allowed.IsChecked = enabled;
            Allowed.Checked += HandleAllowedChecked;
            Allowed.Unchecked += HandleAllowedUnchecked;
        }
    }

    private void RefreshService(bool enabled)
    {
        // Allowed is greyed out whenever the service is off, even when Eligible already matches.
        Allowed.IsEnabled = enabled;

        if (Eligible.IsChecked != enabled)
        {
            Eligible.Checked -= HandleEligibleChecked;
            Eligible.Unchecked -= HandleEligibleUnchecked;
            Eligible.IsChecked = enabled;
            Eligible.Checked += HandleEligibleChecked;
            Eligible.Unchecked += HandleEligibleUnchecked;
        }
    }
}
