/*
 * Message holding a rest interval that is fixed at construction and read-only outside.
 */
using System;

namespace TalvaVel.DeskRest.Messages
{
    internal class ManagerRestChanged
    {
        public ManagerRestChanged(TimeSpan interval)
        {
            Interval = interval;
        }

        public TimeSpan Interval { get; private set; }
    }
}
