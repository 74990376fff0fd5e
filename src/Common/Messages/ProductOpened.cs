/*
 * An empty message; MainWindow shows and activates itself when it receives one.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductOpened
    {
    }
}
