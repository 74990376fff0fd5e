/*
 * An empty message; MainWindow then allows closing and TrayIcon disposes itself.
 */
namespace TalvaVel.Common.Messages
{
    internal class ProductQuitted
    {
    }
}
