/*
 * An exception type that carries only a message; App shuts down when one escapes startup.
 */
using System;

namespace TalvaVel.Common.Exceptions
{
    internal class LocalException : Exception
    {
        public LocalException(string message)
            : base(message)
        {
        }
    }
}
