/*
 * A main window that hides instead of closing until a ProductQuitted message arrives, and shows
 * itself on ProductOpened.
 */
using System.ComponentModel;
using System.Windows;
using TalvaVel.Common.Extensions;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;

namespace TalvaVel.DeskRest.Visuals;

/// <summary>
///     Interaction logic for MainWindow.xaml
/// </summary>
internal partial class MainWindow : Window
{
    private bool _quitted;

    /// <summary>
    ///     Initializes a new instance of the <see cref="MainWindow" /> class.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();

        Publisher<ProductOpened>.Subscribe(HandleProductOpened);
        Publisher<ProductQuitted>.Subscribe(HandleProductQuitted);
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        // Before quitting, a close is cancelled, the window hidden and Product.Close called; after
        // quitting, the window closes normally.
        if (!_quitted)
        {
            e.Cancel = true;
            Hide();

            Product.Close();
        }

        base.OnClosing(e);
    }

    private void HandleProductOpened(ProductOpened message)
    {
        // Queued on the window's dispatcher so Show and Activate run on its UI thread, whichever
        // thread publishes.
        _ = this.Dispatch(() =>
        {
            Show();
            Activate();
        });
    }

    private void HandleProductQuitted(ProductQuitted message)
    {
        _quitted = true;
    }
}
