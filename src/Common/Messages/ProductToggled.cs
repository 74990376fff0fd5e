/*
 * A message carrying a product enabled state, fixed when the message is built.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductToggled
    {
        public ProductToggled(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }
}
