/*
 * Keeps a per-user run-at-login registry entry in step with the LauncherEnabled preference.
 * Initiate drops any earlier instance, stores the preferences and pushes their value to the
 * registry. Enabled reads or writes the entry, mirrors each write into the preferences and
 * publishes LauncherToggled. All state sits in static fields behind one lock.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Messages = TalvaVel.Common.Messages;

namespace TalvaVel.Common.Utilities
{
    internal static class Launcher
    {
        public static IDisposable Initiate(PreferencesBase preferences)
        {
            lock (_guard)
            {
                _instance?.Dispose();

                Configure(preferences);
                _instance = new Disposer(() => { Terminate(); });

                return _instance;
            }
        }

        public static bool Enabled
        {
            get
            {
                lock (_guard)
                {
                    using (var key = Registry.CurrentUser.OpenSubKey(_run))
                    {
                        // Any value under the executable's name counts as enabled, whatever path
                        // it holds; a missing Run key gives false.
                        return key?.GetValue(Name) != null;
                    }
                }
            }
            set
            {
                lock (_guard)
                {
                    using (var key = Registry.CurrentUser.CreateSubKey(_run))
                    {
                        if (value)
                        {
                            // The path is quoted so that a path with spaces stays one command.
                            key.SetValue(Name, "\"" + Environment.ProcessPath + "\"");
                        }
                        else
                        {
                            // Passing false makes deleting an absent value a no-op instead of an
                            // error.
                            key.DeleteValue(Name, false);
                        }
                    }

                    if (_preferences != null)
                    {
                        _preferences.LauncherEnabled = value;
                    }

                    OnToggled(new Messages.LauncherToggled(value));
                }
            }
        }

        private static string Name
        {
            get
            {
                // For example, DeskRest.exe gives the value name DeskRest.
                return Path.GetFileNameWithoutExtension(Environment.ProcessPath);
            }
        }

        private static void Configure(PreferencesBase preferences)
        {
            try
            {
                _preferences = preferences;
                if (_preferences != null)
                {
                    // Taking _guard again inside Initiate's lock works because Monitor locks are
                    // reentrant on the same thread. A registry error here is only logged, and
                    // Initiate still returns its instance.
                    Enabled = _preferences.LauncherEnabled;
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private static void Terminate()
        {
            lock (_guard)
            {
                _preferences = null;
            }
        }

        private static void OnToggled(Messages.LauncherToggled message)
        {
            Publisher<Messages.LauncherToggled>.Publish(message);
        }

        private static IDisposable _instance;
        private static PreferencesBase _preferences;
        private static readonly string _run = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private static readonly object _guard = new object();
    }
}
