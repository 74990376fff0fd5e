/*
 * Queues an action asynchronously on the target's dispatcher thread and returns the pending
 * operation.
 */
using System;
using System.Windows.Threading;

namespace TalvaVel.Common.Extensions
{
    internal static class DispatcherObjectExtension
    {
        public static DispatcherOperation Dispatch(this DispatcherObject target, Action action)
        {
            return target.Dispatcher.InvokeAsync(action);
        }
    }
}
