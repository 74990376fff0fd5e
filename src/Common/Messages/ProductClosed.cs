/*
 * A close message with a fixed Silent flag and a writable Silenced flag, which TrayIcon sets after
 * its tip.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductClosed
    {
        public ProductClosed(bool silent)
        {
            Silent = silent;
        }

        public bool Silent { get; private set; }

        public bool Silenced { get; set; }
    }
}
