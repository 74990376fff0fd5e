/*
 * Wraps a native library loaded through Module and resolves each exported function by name at the
 * moment it is used. The constructor loads the library and hooks process exit and domain unload,
 * so the native side is also stopped when Dispose is never called explicitly. Dispose removes
 * those hooks, calls the stop export, and only then frees the library, because delegates obtained
 * from it cannot be used after unloading. A negative result from a native call becomes an
 * InvalidOperationException, except during teardown, where failures are only logged as warnings.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TalvaVel.Common.Utilities
{
    internal class Addon : IDisposable
    {
        private bool _disposed;
        private readonly string _key;
        private readonly Module _module;

        public Addon(string path, string key)
        {
            _key = key;

            _module = new Module(path);

            Subscribe();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Unsubscribe();
                    Quit();

                    _module.Dispose();
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Uses a two-call size protocol. The first call passes no buffer and receives the required
        /// size in size. A StringBuilder of that capacity is then allocated, and its capacity is
        /// passed back in so the native side knows how much room it has. A negative result, or a
        /// zero size on either call, throws.
        /// </summary>
        public string Id
        {
            get
            {
                var identify = _module.FindFunction<IdentifyDelegate>("hgsdk_identify");
                UIntPtr size = default;
                var result = identify.Invoke(null, ref size);
                if (result < 0 || size == UIntPtr.Zero)
                {
                    throw new InvalidOperationException("Identify failed");
                }
                var buffer = new StringBuilder((int)size.ToUInt32());
                size = (UIntPtr)buffer.Capacity;
                result = identify.Invoke(buffer, ref size);
                if (result < 0 || size == UIntPtr.Zero)
                {
                    throw new InvalidOperationException("Identify failed");
                }
                return buffer.ToString();
            }
        }

        /// <summary>
        /// Consent must be given through the opt-in export before start is called. Start receives
        /// the key as an ANSI string and reports a state value; a zero state counts as failure even
        /// when the result is not negative.
        /// </summary>
        public void Enable()
        {
            var consent = _module.FindFunction<ConsentDelegate>("hgsdk_opt_in");
            var result = consent.Invoke();
            if (result < 0)
            {
                throw new InvalidOperationException("Consent failed");
            }
            var start = _module.FindFunction<StartDelegate>("hgsdk_start");
            result = start.Invoke(_key, out var state);
            if (result < 0 || state == 0)
            {
                throw new InvalidOperationException("Start failed");
            }
        }

        /// <summary>
        /// Also reached from Quit during disposal, where the exception it throws is caught and
        /// logged.
        /// </summary>
        public void Disable()
        {
            var stop = _module.FindFunction<StopDelegate>("hgsdk_stop");
            var result = stop.Invoke();
            if (result < 0)
            {
                throw new InvalidOperationException("Stop failed");
            }
        }

        private void Subscribe()
        {
            try
            {
                AppDomain.CurrentDomain.ProcessExit += HandleExit;
                AppDomain.CurrentDomain.DomainUnload += HandleExit;
            }
            catch (Exception exception)
            {
                Logger.Warning(exception);
            }
        }

        private void Unsubscribe()
        {
            try
            {
                AppDomain.CurrentDomain.ProcessExit -= HandleExit;
                AppDomain.CurrentDomain.DomainUnload -= HandleExit;
            }
            catch (Exception exception)
            {
                Logger.Warning(exception);
            }
        }

        /// <summary>
        /// Swallows stop failures so that Dispose can still free the library afterwards.
        /// </summary>
        private void Quit()
        {
            try
            {
                Disable();
            }
            catch (Exception exception)
            {
                Logger.Warning(exception);
            }
        }

        /// <summary>
        /// Runs on process exit or domain unload. Dispose unsubscribes this handler and is guarded
        /// by _disposed, so an earlier explicit Dispose, or the second of the two events, causes no
        /// repeat.
        /// </summary>
        private void HandleExit(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// All four signatures use the Cdecl convention and return a 32-bit status; the call sites
        /// treat any negative value as failure.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private delegate int ConsentDelegate();

        /// <summary>
        /// The buffer is filled as an ANSI string. size goes in as the capacity and comes back as
        /// the length or the size required.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private delegate int IdentifyDelegate([Out][In][MarshalAs(UnmanagedType.LPStr)] StringBuilder buffer, [Out][In][MarshalAs(UnmanagedType.SysUInt)] ref UIntPtr size);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private delegate int StartDelegate([In][MarshalAs(UnmanagedType.LPStr)] string key, [MarshalAs(UnmanagedType.I4)] out int state);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private delegate int StopDelegate();
    }
}
