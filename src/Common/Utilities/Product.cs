/*
 * Holds the product's enabled and silenced state as static fields behind one lock. The static
 * constructor sets the defaults and records a start event. Initiate loads the stored state from
 * preferences, announces it, and returns a Disposer that detaches those preferences. Each change
 * records a tracker event, publishes a message through Publisher, and writes the new value back to
 * preferences while they are attached. Quit lets subscribers cancel the shutdown before the
 * application is asked to exit.
 */
using System;
using System.Windows;
using Messages = TalvaVel.Common.Messages;

namespace TalvaVel.Common.Utilities
{
    internal static class Product
    {
        /// <summary>
        /// Runs on first access to Product, so the started event is recorded before Initiate or any
        /// other member does its work.
        /// </summary>
        static Product()
        {
            _silenced = false;
            _enabled = true;
            _guard = new object();
            Tracker.RecordProductStarted();
        }

        public static IDisposable Initiate(PreferencesBase preferences)
        {
            lock (_guard)
            {
                _instance?.Dispose();

                Configure(preferences);
                _instance = new Disposer(() => { Terminate(); });

                Tracker.RecordProductInitiated();
                return _instance;
            }
        }

        /// <summary>
        /// The setter delegates to Enable or Disable, and each of them does nothing when the state
        /// already matches.
        /// </summary>
        public static bool Enabled
        {
            get
            {
                return IsEnabled();
            }
            set
            {
                if (value)
                {
                    Enable();
                }
                else
                {
                    Disable();
                }
            }
        }


        public static bool IsEnabled()
        {
            lock (_guard)
            {
                return _enabled;
            }
        }

        /// <summary>
        /// Acts only on an actual change, so the tracker and subscribers never get a duplicate
        /// enable event. Subscribers run while the lock is held; the lock is reentrant, so they may
        /// call back into Product on the same thread.
        /// </summary>
        public static void Enable()
        {
            lock (_guard)
            {
                if (!_enabled)
                {
                    _enabled = true;
                    Tracker.RecordProductEnabled();

                    OnToggled(new Messages.ProductToggled(_enabled));

                    if (_preferences != null)
                    {
                        _preferences.ProductEnabled = _enabled;
                    }
                }
            }
        }

        public static void Disable()
        {
            lock (_guard)
            {
                if (_enabled)
                {
                    _enabled = false;
                    Tracker.RecordProductDisabled();

                    OnToggled(new Messages.ProductToggled(_enabled));

                    if (_preferences != null)
                    {
                        _preferences.ProductEnabled = _enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Holding the lock across the read and the call stops another thread from changing
        /// _enabled in between. Enable and Disable re-enter the same lock.
        /// </summary>
        public static void Toggle()
        {
            lock (_guard)
            {
                if (_enabled)
                {
                    Disable();
                }
                else
                {
                    Enable();
                }
            }
        }

        public static void Open()
        {
            Tracker.RecordProductOpened();
            OnOpened(new Messages.ProductOpened());
        }

        /// <summary>
        /// The current silenced flag goes to subscribers, which may change Silenced, and the
        /// returned value is kept and saved. The silenced event is recorded only when the message
        /// comes back silenced and its Silent flag is false.
        /// </summary>
        public static void Close()
        {
            lock (_guard)
            {
                Tracker.RecordProductClosed(_silenced);
                var message = new Messages.ProductClosed(_silenced)
                {
                    Silenced = _silenced
                };
                OnClosed(message);
                _silenced = message.Silenced;
                if (_silenced && !message.Silent)
                {
                    Tracker.RecordProductSilenced();
                }
                if (_preferences != null)
                {
                    _preferences.ProductSilenced = _silenced;
                }
            }
        }

        /// <summary>
        /// Any ProductQuitting subscriber can set Cancel to stop the exit. Otherwise the quitted
        /// event and message are sent before Application.Current.Shutdown is called.
        /// </summary>
        public static void Quit()
        {
            Tracker.RecordProductQuitting();
            var message = new Messages.ProductQuitting
            {
                Cancel = false
            };
            OnQuitting(message);
            if (!message.Cancel)
            {
                Tracker.RecordProductQuitted();
                OnQuitted(new Messages.ProductQuitted());
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// With null preferences the current in-memory values stay. ProductToggled is published
        /// even when nothing changed, so subscribers learn the starting state. Failures are logged
        /// and not rethrown.
        /// </summary>
        private static void Configure(PreferencesBase preferences)
        {
            try
            {
                _preferences = preferences;
                if (_preferences != null)
                {
                    _silenced = _preferences.ProductSilenced;
                    _enabled = _preferences.ProductEnabled;
                }

                OnToggled(new Messages.ProductToggled(_enabled));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Only detaches the preferences; _enabled and _silenced keep their values, and later
        /// changes are no longer saved.
        /// </summary>
        private static void Terminate()
        {
            lock (_guard)
            {
                _preferences = null;
            }
        }

        private static void OnOpened(Messages.ProductOpened message)
        {
            Publisher<Messages.ProductOpened>.Publish(message);
        }

        private static void OnClosed(Messages.ProductClosed message)
        {
            Publisher<Messages.ProductClosed>.Publish(message);
        }

        private static void OnQuitted(Messages.ProductQuitted message)
        {
            Publisher<Messages.ProductQuitted>.Publish(message);
        }

        private static void OnQuitting(Messages.ProductQuitting message)
        {
            Publisher<Messages.ProductQuitting>.Publish(message);
        }

        private static void OnToggled(Messages.ProductToggled message)
        {
            Publisher<Messages.ProductToggled>.Publish(message);
        }

        private static IDisposable _instance;
        private static PreferencesBase _preferences;
        private static bool _silenced;
        private static bool _enabled;
        private static readonly object _guard;
    }
}
