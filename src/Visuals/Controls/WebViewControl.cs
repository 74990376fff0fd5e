/*
 * Hosts a WebView2 that is created on the first Loaded and configured once its core is ready.
 * Until then, Navigate and NavigateToString store one pending request, which the initialization
 * handler replays; if none is pending, it navigates to Source instead. Settings and a context-menu
 * handler lock the browser down, three core events are re-raised, and process failures either
 * reload the page or rebuild the whole view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;

using TalvaVel.Common.Utilities;

namespace TalvaVel.DeskRest.Visuals.Controls
{
    internal class WebViewControl : ContentControl
    {
        /// <summary>
        /// Defaults to null. Every change runs OnSourceChanged and then Navigate, so a value set
        /// before loading is queued rather than lost.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty
            .Register(nameof(Source), typeof(string), typeof(WebViewControl), new(null, OnSourceChanged));

        private WebView2 _view;
        /// <summary>
        /// Holds at most one queued request. Each call made before the core is ready replaces it,
        /// so only the last call is replayed.
        /// </summary>
        private Request _request;

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;

        public event EventHandler<CoreWebView2NewWindowRequestedEventArgs> NewWindowRequested;

        public WebViewControl()
        {
            Loaded += HandleLoaded;
        }

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// Before the core exists, the target is queued even when it is null or empty, and this
        /// drops any queued content. After that, empty targets are ignored.
        /// </summary>
        public void Navigate(string target)
        {
            if (_view is null || _view.CoreWebView2 is null)
            {
                _request = new() { Target = target };
            }
            else if (!string.IsNullOrEmpty(target))
            {
                _view.CoreWebView2.Navigate(target);
            }
        }

        /// <summary>
        /// Once the core is ready, content is passed on without any check. A queued empty string is
        /// skipped at replay by the IsNullOrEmpty checks.
        /// </summary>
        public void NavigateToString(string content)
        {
            if (_view is null || _view.CoreWebView2 is null)
            {
                _request = new() { Content = content };
            }
            else
            {
                _view.CoreWebView2.NavigateToString(content);
            }
        }

        /// <summary>
        /// Does nothing before the core exists and queues nothing.
        /// </summary>
        public void Refresh()
        {
            if (_view is not null && _view.CoreWebView2 is not null)
            {
                _view.CoreWebView2.Reload();
            }
        }

        public void Reload()
        {
            Navigate(Source);
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (WebViewControl)d;

            control.Navigate(e.NewValue as string);
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the control re-enters the tree; unsubscribing limits
            // setup to the first load.
            Loaded -= HandleLoaded;

            Initialize();
        }

        private void HandleInitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            try
            {
                // Unsubscribing here makes this run once per WebView2. Recreate subscribes again
                // on the new view, so every new core gets the same settings. If initialization
                // fails, nothing is configured or retried.
                _view.CoreWebView2InitializationCompleted -= HandleInitializationCompleted;

                if (e.IsSuccess)
                {
                    // https://docs.microsoft.com/en-us/microsoft-edge/webview2/reference/win32/icorewebview2settings

                    _view.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                    _view.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                    _view.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;
                    _view.CoreWebView2.Settings.AreDevToolsEnabled = false;
                    _view.CoreWebView2.Settings.AreHostObjectsAllowed = false;
                    _view.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = false;
                    _view.CoreWebView2.Settings.IsPinchZoomEnabled = false;
                    _view.CoreWebView2.Settings.IsStatusBarEnabled = false;
                    _view.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
                    _view.CoreWebView2.Settings.IsWebMessageEnabled = false;
                    _view.CoreWebView2.Settings.IsZoomControlEnabled = false;

                    // Marks every context menu request as handled, so no menu appears.
                    _view.CoreWebView2.ContextMenuRequested += HandleContextMenuRequested;
                    _view.CoreWebView2.ProcessFailed += HandleProcessFailed;

                    // These lambdas pass the core along as sender and are attached again to each
                    // rebuilt core.
                    _view.CoreWebView2.NavigationCompleted += (s, p) => NavigationCompleted?.Invoke(s, p);
                    _view.CoreWebView2.NavigationStarting += (s, p) => NavigationStarting?.Invoke(s, p);
                    _view.CoreWebView2.NewWindowRequested += (s, p) => NewWindowRequested?.Invoke(s,p);

                    // A queued request beats Source, and within it Content beats Target. Example:
                    // NavigateToString followed by Navigate before load replays only the Target.
                    if (_request is not null)
                    {
                        if (!string.IsNullOrEmpty(_request.Content))
                        {
                            _view.CoreWebView2.NavigateToString(_request.Content);
                        }
                        else if (!string.IsNullOrEmpty(_request.Target))
                        {
                            _view.CoreWebView2.Navigate(_request.Target);
                        }

                        _request = null;
                    }
                    else if (!string.IsNullOrEmpty(Source))
                    {
                        _view.CoreWebView2.Navigate(Source);
                    }
                }
            }
            catch (Exception exception) { }
        }

        private static void HandleContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs e)
        {
            e.Handled = true;
        }

        private void HandleProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            // When the browser process exits, the whole view is unusable, so it is rebuilt. Render
            // failures try a reload first and rebuild if that throws. Other failure kinds are
            // ignored.
            if (e.ProcessFailedKind == CoreWebView2ProcessFailedKind.BrowserProcessExited)
            {
                Recreate();
            }
            else if (e.ProcessFailedKind == CoreWebView2ProcessFailedKind.FrameRenderProcessExited
                || e.ProcessFailedKind == CoreWebView2ProcessFailedKind.RenderProcessExited
                || e.ProcessFailedKind == CoreWebView2ProcessFailedKind.RenderProcessUnresponsive)
            {
                try
                {
                    _view.CoreWebView2.Reload();
                }
                catch (Exception exception)
                {
                    Recreate();
                }
            }
        }

        private async void Initialize()
        {
            try
            {
                // _view is assigned before the first await, so a second call during setup skips
                // creation. Content is set early so the view is in the tree before its core is
                // ensured.
                if (_view is null)
                {
                    _view = new();

                    _view.CoreWebView2InitializationCompleted += HandleInitializationCompleted;

                    Content = _view;

                    var environment = await WebView2Runtime.CreateEnvironmentAsync();

                    await _view.EnsureCoreWebView2Async(environment);
                }
            }
            catch (Exception exception) { }
        }

        private void Recreate()
        {
            // Terminate must run first, because Initialize does nothing while _view is set. Unless
            // a request is queued meanwhile, the rebuilt view shows Source, not the page shown
            // before the failure.
            Terminate();

            Initialize();
        }

        private void Terminate()
        {
            // Clearing _view afterwards lets Initialize create a new view.
            Content = null;

            _view?.Dispose();
            _view = null;
        }

        private class Request
        {
            public string Target { get; set; }

            public string Content { get; set; }
        }
    }
}
