/*
 * Starts the application under supervision. The constructor only copies Settings, so nothing runs
 * until Supervise. Supervise starts error reporting, hooks the three sources of unhandled
 * exceptions, claims a named mutex so only one instance runs, forces software rendering, starts
 * the service, tracker, launcher, product and updater, and then runs the caller's action. Dispose
 * releases the stored components in the reverse order of their creation, removes the exception
 * handlers, and disposes the logger last.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using TalvaVel.Common.Exceptions;
using TalvaVel.Common.Utilities;

namespace TalvaVel.Common
{
    internal class Supervisor : IDisposable
    {
        public Supervisor(Settings settings)
        {
            _appId = settings.AppId;
            _appName = settings.AppName;
            _appPreferences = settings.AppPreferences;
            _loggerDsn = settings.LoggerDsn;
            _loggerRate = settings.LoggerRate;
            _serviceKey = settings.ServiceKey;
            _trackerKey = settings.TrackerKey;
            _trackerUrl = settings.TrackerUrl;
        }

        /// <summary>
        /// Guarded by _disposed, so a second call does nothing. Every component is null-checked
        /// because Supervise may never have run, or may have thrown before creating them, for
        /// example on the single-instance check.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _updater?.Dispose();
                    _product?.Dispose();
                    _tracker?.Dispose();
                    _service?.Dispose();
                    _mutex?.Dispose();

                    AppDomain.CurrentDomain.UnhandledException
                        -= HandleDomainException;
                    Application.Current.DispatcherUnhandledException
                        -= HandleDispatcherException;
                    System.Threading.Tasks.TaskScheduler.UnobservedTaskException
                        -= HandleTaskException;

                    _logger?.Dispose();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The logger is created and the handlers hooked before anything else, so failures in later
        /// steps are reported. If the mutex already exists, the LocalException leaves every later
        /// component uncreated and the action is never invoked. Logger does not send LocalException
        /// instances.
        /// </summary>
        public void Supervise(Action action)
        {
            _logger = Logger.Initiate(_loggerDsn, _loggerRate);

            AppDomain.CurrentDomain.UnhandledException
                += HandleDomainException;
            Application.Current.DispatcherUnhandledException
                += HandleDispatcherException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException
                += HandleTaskException;

            // The mutex is named by _appId and requested with initial ownership. createdNew is
            // false when another process already created a mutex with that name.
            _mutex = new Mutex(true, _appId, out bool createdNew);
            if (!createdNew)
            {
                throw new LocalException("Another instance is already running.");
            }

            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;

            // The native library is resolved against the application's base directory rather than
            // the current working directory.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hgsdk.dll");
            _service = Service.Initiate(path, _serviceKey, _appPreferences);
            _tracker = Tracker.Initiate(_trackerKey, _trackerUrl, _appPreferences);
            Launcher.Initiate(_appPreferences);
            _product = Product.Initiate(_appPreferences);
            _updater = new Updater(_appName);

            action.Invoke();
        }

        /// <summary>
        /// ExceptionObject is typed as object and need not derive from Exception, so the other case
        /// is logged through its string form.
        /// </summary>
        private void HandleDomainException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception exception)
            {
                Logger.Fatal(exception);
            }
            else
            {
                Logger.Fatal(e.ExceptionObject.ToString());
            }
        }

        /// <summary>
        /// Marking the exception handled stops WPF from ending the application after an exception
        /// on the UI thread; the error is only logged.
        /// </summary>
        private void HandleDispatcherException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Fatal(e.Exception);
            e.Handled = true;
        }

        /// <summary>
        /// SetObserved keeps an unobserved task exception from being escalated by the runtime after
        /// it has been logged.
        /// </summary>
        private void HandleTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            Logger.Fatal(e.Exception);
            e.SetObserved();
        }

        private readonly string _appId;
        private readonly string _appName;
        private readonly PreferencesBase _appPreferences;
        private readonly string _loggerDsn;
        private readonly float _loggerRate;
        private readonly string _serviceKey;
        private readonly string _trackerKey;
        private readonly string _trackerUrl;
        /// <summary>
        /// Created with initial ownership in Supervise and held until Dispose, so the name stays
        /// taken for as long as this object lives.
        /// </summary>
        private Mutex _mutex;
        private IDisposable _logger;
        private IDisposable _tracker;
        private IDisposable _service;
        private IDisposable _product;
        private IDisposable _updater;
        private bool _disposed;
    }
}
