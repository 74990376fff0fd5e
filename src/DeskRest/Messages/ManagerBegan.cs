/*
 * Message with no payload; subscribers react to its type alone.
 */
namespace TalvaVel.DeskRest.Messages
{
    internal class ManagerBegan
    {
    }
}
