/*
 * Static controller for the native addon. Initiate disposes any earlier instance, creates the
 * addon, starts or stops it according to the stored ServiceEnabled preference, and returns a
 * Disposer whose Terminate disposes the addon and publishes the service as off. Enable and Disable
 * throw while no addon exists. Otherwise they let ServiceToggling subscribers cancel, switch the
 * addon, record a tracker event, publish ServiceToggled and save the new value. All state is
 * guarded by one lock.
 */
using System;
using TalvaVel.Common.Messages;

namespace TalvaVel.Common.Utilities
{
    internal static class Service
    {
        public static IDisposable Initiate(string path, string key, PreferencesBase preferences)
        {
            lock (_guard)
            {
                _instance?.Dispose();

                Configure(path, key, preferences);
                _instance = new Disposer(() => { Terminate(); });

                return _instance;
            }
        }

        public static bool Enabled
        {
            get
            {
                return IsEnabled();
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
        /// Returns true when the service is on afterwards; false means a subscriber cancelled. If
        /// the addon's start throws, the exception propagates and _enabled stays false.
        /// </summary>
        public static bool Enable()
        {
            lock (_guard)
            {
                if (_addon == null)
                {
                    throw new InvalidOperationException("The addon is not initialized.");
                }
                EnableAddon();
                return _enabled;
            }
        }

        /// <summary>
        /// Returns true when the service is off afterwards, mirroring Enable's result, so false
        /// means a subscriber cancelled.
        /// </summary>
        public static bool Disable()
        {
            lock (_guard)
            {
                if (_addon == null)
                {
                    throw new InvalidOperationException("The addon is not initialized.");
                }
                DisableAddon();
                return !_enabled;
            }
        }

        /// <summary>
        /// Returns null when no addon exists and an empty string when reading the id throws; Logger
        /// treats both as having no identity.
        /// </summary>
        public static string Identify()
        {
            lock (_guard)
            {
                string identity = null;
                try
                {
                    if (_addon != null)
                    {
                        identity = _addon.Id;
                    }
                }
                catch (Exception)
                {
                    identity = string.Empty;
                }
                return identity;
            }
        }

        /// <summary>
        /// Flips the current state and returns the result of Enable or Disable, so true means the
        /// new state was reached.
        /// </summary>
        public static bool Toggle()
        {
            lock (_guard)
            {
                return _enabled ? Disable() : Enable();
            }
        }

        /// <summary>
        /// If creating the addon throws, for example because the library cannot load, _addon stays
        /// null and later Enable or Disable calls throw. If the addon's enable or disable call
        /// throws, _addon is kept but _enabled and the published state stay unchanged. Both
        /// failures are only logged.
        /// </summary>
        private static void Configure(string path, string key, PreferencesBase preferences)
        {
            try
            {
                _addon = new Addon(path, key);

                _preferences = preferences;

                if (_preferences != null && _preferences.ServiceEnabled)
                {
                    _addon.Enable();
                }
                else
                {
                    _addon.Disable();
                }
                // Reached only when the addon call above succeeded, and computed from the same
                // condition that chose between Enable and Disable.
                _enabled = _preferences != null && _preferences.ServiceEnabled;

                OnToggled(new Messages.ServiceToggled(_enabled));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Runs through the Disposer from Initiate, either on application disposal or when Initiate
        /// is called again.
        /// </summary>
        private static void Terminate()
        {
            lock (_guard)
            {
                _addon?.Dispose();
                _addon = null;

                _preferences = null;

                _enabled = false;

                OnToggled(new Messages.ServiceToggled(_enabled));
            }
        }

        /// <summary>
        /// The ServiceToggling message carries the state before the change. The tracker event,
        /// ServiceToggled and the saved preference follow only after the addon has actually
        /// started.
        /// </summary>
        private static void EnableAddon()
        {
            if (!_enabled)
            {
                var message = new Messages.ServiceToggling(_enabled)
                {
                    Cancel = false
                };
                OnToggling(message);
                if (!message.Cancel)
                {
                    _addon.Enable();
                    _enabled = true;
                    Tracker.RecordServiceEnabled();

                    OnToggled(new Messages.ServiceToggled(_enabled));

                    if (_preferences != null)
                    {
                        _preferences.ServiceEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The disabling event is recorded before subscribers are asked, so a cancelled disable
        /// still leaves that record, while the disabled event follows only a real stop.
        /// </summary>
        private static void DisableAddon()
        {
            if (_enabled)
            {
                Tracker.RecordServiceDisabling();
                var message = new Messages.ServiceToggling(_enabled)
                {
                    Cancel = false
                };
                OnToggling(message);
                if (!message.Cancel)
                {
                    _addon.Disable();
                    _enabled = false;
                    Tracker.RecordServiceDisabled();

                    OnToggled(new Messages.ServiceToggled(_enabled));

                    if (_preferences != null)
                    {
                        _preferences.ServiceEnabled = false;
                    }
                }
            }
        }

        private static void OnToggling(Messages.ServiceToggling message)
        {
            Publisher<Messages.ServiceToggling>.Publish(message);
        }

        private static void OnToggled(Messages.ServiceToggled message)
        {
            Publisher<Messages.ServiceToggled>.Publish(message);
        }

        private static IDisposable _instance;
        private static Addon _addon;
        private static PreferencesBase _preferences;
        private static bool _enabled = false;
        private static readonly object _guard = new object();
    }
}
