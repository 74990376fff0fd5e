/*
 * Puts an icon in the notification area. A click shows a borderless topmost TrayComponent popup at
 * the cursor, a double-click calls Product.Open, and the popup hides when it loses focus. Each
 * ProductClosed not yet silenced shows a balloon tip, and ProductQuitted makes the icon dispose
 * itself.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Visuals.Components;

namespace TalvaVel.DeskRest.Visuals;

/// <summary>
///     Represents the icon in the notification area.
/// </summary>
internal class TrayIcon : IDisposable
{
    private readonly NotifyIcon _icon;
    private readonly Window _popup;

    /// <summary>
    ///     Initializes a new instance of the <see cref="TrayIcon" /> class.
    /// </summary>
    public TrayIcon()
    {
        _popup = new Window
        {
            Content = new TrayComponent(),
            WindowStyle = WindowStyle.None,
            ResizeMode = ResizeMode.NoResize,
            SizeToContent = SizeToContent.WidthAndHeight,
            ShowInTaskbar = false,
            Topmost = true
        };
        // The popup hides whenever it loses activation, for example after a click elsewhere.
        _popup.Deactivated += HandlePopupDeactivated;

        _icon = new NotifyIcon
        {
            Icon = SystemIcons.Application,
            Text = "DeskRest",
            Visible = true
        };
        _icon.Click += HandleIconClick;
        _icon.DoubleClick += HandleIconDoubleClick;

        Publisher<ProductClosed>.Subscribe(HandleProductClosed);
        Publisher<ProductQuitted>.Subscribe(HandleProductQuitted);
    }

    /// <summary>
    ///     Removes the icon.
    /// </summary>
    public void Dispose()
    {
        Publisher<ProductClosed>.Unsubscribe(HandleProductClosed);
        Publisher<ProductQuitted>.Unsubscribe(HandleProductQuitted);

        _icon.Visible = false;
        _icon.Dispose();
    }

    private void HandleIconClick(object sender, EventArgs e)
    {
        var cursor = Control.MousePosition;
        _popup.Show();
        _popup.Activate();

        // Showing first gives the popup a presentation source and a measured size; device pixels
        // are then converted to WPF units. At 150% scaling, cursor 1500,900 becomes 1000,600, so a
        // 200 by 100 popup gets Left 800 and Top 500, with its bottom-right corner at the cursor.
        var scale = PresentationSource.FromVisual(_popup).CompositionTarget.TransformFromDevice;
        var point = scale.Transform(new System.Windows.Point(cursor.X, cursor.Y));
        _popup.Left = point.X - _popup.ActualWidth;
        _popup.Top = point.Y - _popup.ActualHeight;
    }

    private void HandleIconDoubleClick(object sender, EventArgs e)
    {
        Product.Open();
    }

    private void HandlePopupDeactivated(object sender, EventArgs e)
    {
        _popup.Hide();
    }

    private void HandleProductClosed(ProductClosed message)
    {
        // Setting Silenced on the shared message tells later readers the tip was already shown;
        // 3000 is the tip timeout in milliseconds.
        if (!message.Silenced)
        {
            _icon.ShowBalloonTip(3000, "DeskRest", "DeskRest keeps running here.", ToolTipIcon.Info);
            message.Silenced = true;
        }
    }

    private void HandleProductQuitted(ProductQuitted message)
    {
        Dispose();
    }
}
