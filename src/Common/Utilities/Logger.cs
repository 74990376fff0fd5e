/*
 * Static front over the Sentry SDK. Initiate configures Sentry with a DSN and sample rate,
 * replacing any earlier setup, and returns a Disposer that shuts that SDK instance down. Each
 * level method captures an exception or a message under one shared lock and attaches the OS and
 * process architecture, the security products reported by Center, and the identifier from Service.
 * Errors raised while capturing are swallowed. Debug calls are discarded, and LocalException
 * instances are never sent.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using TalvaVel.Common.Exceptions;
using TalvaVel.Common.Security;
using Sentry;

namespace TalvaVel.Common.Utilities
{
    internal static class Logger
    {
        /// <summary>
        /// The returned Disposer is also stored, so the next Initiate disposes the previous SDK
        /// instance before configuring a new one.
        /// </summary>
        public static IDisposable Initiate(string dsn, float rate)
        {
            lock (_guard)
            {
                _instance?.Dispose();

                var instance = Configure(dsn, rate);
                _instance = new Disposer(() => { instance.Dispose(); });

                return _instance;
            }
        }

        public static void Debug(Exception exception)
        {
        }

        public static void Debug(string message)
        {
        }

        public static void Info(Exception exception)
        {
            Log(SentryLevel.Info, exception);
        }

        public static void Info(string message)
        {
            Log(SentryLevel.Info, message);
        }

        public static void Warning(Exception exception)
        {
            Log(SentryLevel.Warning, exception);
        }

        public static void Warning(string message)
        {
            Log(SentryLevel.Warning, message);
        }

        public static void Error(Exception exception)
        {
            Log(SentryLevel.Error, exception);
        }

        public static void Error(string message)
        {
            Log(SentryLevel.Error, message);
        }

        public static void Fatal(Exception exception)
        {
            Log(SentryLevel.Fatal, exception);
        }

        public static void Fatal(string message)
        {
            Log(SentryLevel.Fatal, message);
        }

        /// <summary>
        /// SampleRate is the fraction of events Sentry keeps; at the default of 0.15, about 15 of
        /// every 100 captured events are sent. The scope's default level is Fatal, and each Log
        /// call overrides it.
        /// </summary>
        private static IDisposable Configure(string dsn, float rate)
        {
            var sentry = SentrySdk.Init(options =>
            {
                options.Dsn = dsn;
                options.AutoSessionTracking = true;
                options.SampleRate = rate;
            });
            SentrySdk.ConfigureScope(scope =>
            {
                scope.Level = SentryLevel.Fatal;
            });
            return sentry;
        }

        private static void Log(SentryLevel level, Exception exception)
        {
            lock (_guard)
            {
                try
                {
                    // LocalException marks expected conditions, such as a second running instance,
                    // so they are not reported.
                    if (!(exception is LocalException))
                    {
                        SentrySdk.CaptureException(exception, scope =>
                        {
                            scope.Level = level;
                            Enrich(scope);
                            Identify(scope);
                        });
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Here the level is passed to CaptureMessage as an argument, whereas the exception
        /// overload sets it on the scope.
        /// </summary>
        private static void Log(SentryLevel level, string message)
        {
            lock (_guard)
            {
                try
                {
                    SentrySdk.CaptureMessage(message, scope =>
                    {
                        Enrich(scope);
                        Identify(scope);
                    }, level);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Service.Identify returns null when no addon exists and an empty string when reading the
        /// id fails. In both cases no user is attached.
        /// </summary>
        private static void Identify(Scope scope)
        {
            var identity = Service.Identify();
            if (!string.IsNullOrEmpty(identity))
            {
                scope.User = new SentryUser { Id = identity };
            }
        }

        private static void Enrich(Scope scope)
        {
            scope.SetExtra("OS Architecture",
                RuntimeInformation.OSArchitecture.ToString());
            scope.SetExtra("Process Architecture",
                RuntimeInformation.ProcessArchitecture.ToString());
            scope.SetExtra("Antispyware", Format(Center.FindAllAntispywares()));
            scope.SetExtra("Antivirus", Format(Center.FindAllAntiviruses()));
            scope.SetExtra("Firewall", Format(Center.FindAllFirewalls()));
        }

        /// <summary>
        /// Joins the items with commas inside brackets, so two items A and B give "[A,B]". The
        /// trailing comma is removed only when something was appended beyond "[", which makes an
        /// empty list produce "[]".
        /// </summary>
        private static string Format(System.Collections.Generic.List<Solution> list)
        {
            var text = "[";
            foreach (var solution in list)
            {
                text += solution.ToString() + ",";
            }
            if (text.Length > 1)
            {
                text = text.Remove(text.Length - 1);
            }
            text += "]";
            return text;
        }

        /// <summary>
        /// Shared by Initiate and both Log overloads, so reconfiguration never overlaps a capture.
        /// </summary>
        private static readonly object _guard = new object();
        private static IDisposable _instance;
    }
}
