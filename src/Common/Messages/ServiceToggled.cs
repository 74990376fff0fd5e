/*
 * A message carrying a service enabled state, fixed when the message is built.
 */
namespace TalvaVel.Common.Messages
{
    internal class ServiceToggled
    {
        public ServiceToggled(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }
}
