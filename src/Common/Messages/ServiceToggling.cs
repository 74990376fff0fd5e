/*
 * A message with a fixed service enabled state and a Cancel flag that receivers can set.
 */
namespace TalvaVel.Common.Messages
{
    internal class ServiceToggling
    {
        public ServiceToggling(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }

        public bool Cancel { get; set; }
    }
}
