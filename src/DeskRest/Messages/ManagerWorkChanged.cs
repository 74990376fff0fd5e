/*
 * Message holding a work interval that is fixed at construction and read-only outside.
 */
using System;

namespace TalvaVel.DeskRest.Messages
{
    internal class ManagerWorkChanged
    {
        public ManagerWorkChanged(TimeSpan interval)
        {
            Interval = interval;
        }

        public TimeSpan Interval { get; private set; }
    }
}
