/*
 * Owns a native library handle. The constructor loads the library through LoadLibrary and turns a
 * Win32 failure into an exception. FindFunction resolves an export into a managed delegate of the
 * requested type, throwing when the name is not found. Dispose or the finalizer frees the handle
 * once. Delegates obtained from FindFunction must not be invoked after Dispose.
 */
using System;
using System.Runtime.InteropServices;
using Natives = TalvaVel.Common.Natives;

namespace TalvaVel.Common.Utilities
{
    internal class Module : IDisposable
    {
        private bool _disposed;
        private readonly IntPtr _handle = IntPtr.Zero;

        public Module(string name)
        {
            _handle = Natives.Kernel32.LoadLibrary(name);
            if (_handle == IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
        }

        ~Module()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public TDelegate FindFunction<TDelegate>(string name)
            where TDelegate : Delegate
        {
            var address = Natives.Kernel32.GetProcAddress(_handle, name);
            if (address == IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
            return Marshal.GetDelegateForFunctionPointer<TDelegate>(address);
        }

        /// <summary>
        /// The handle is freed even on the finalizer path, where disposing is false, because it is
        /// an unmanaged resource and not a managed object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (_handle != IntPtr.Zero)
                {
                    Natives.Kernel32.FreeLibrary(_handle);
                }
                _disposed = true;
            }
        }
    }
}
