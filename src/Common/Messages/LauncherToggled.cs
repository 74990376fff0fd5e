/*
 * A message carrying the new run-at-login state, published by Launcher after each change.
 */
namespace TalvaVel.Common.Messages
{
    internal class LauncherToggled
    {
        public LauncherToggled(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }
}
