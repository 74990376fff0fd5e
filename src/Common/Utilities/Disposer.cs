/*
 * Turns an Action into an IDisposable that runs it at most once. Interlocked.Exchange atomically
 * flips _disposed from 0 to 1, so under repeated or concurrent Dispose calls only the first caller
 * runs the action.
 */
using System;
using System.Threading;

namespace TalvaVel.Common.Utilities
{
    internal class Disposer : IDisposable
    {
        public Disposer(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Interlocked.Exchange(ref _disposed, 1) == 0)
            {
                if (disposing)
                {
                    _action.Invoke();
                }
            }
        }

        private readonly Action _action;
        private int _disposed;
    }
}
