/*
 * A quit-related message with a settable Cancel flag that receivers can set.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductQuitting
    {
        public bool Cancel { get; set; }
    }
}
