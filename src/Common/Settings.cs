/*
 * Carries the configuration values that Supervisor copies into its own fields when it is
 * constructed; LoggerRate is 0.15 unless a caller sets it.
 */
using TalvaVel.Common.Utilities;

namespace TalvaVel.Common
{
    internal class Settings
    {
        public string AppId { get; set; }
        public string AppName { get; set; }
        public PreferencesBase AppPreferences { get; set; }
        public string LoggerDsn { get; set; }
        public float LoggerRate { get; set; } = 0.15f;
        public string ServiceKey { get; set; }
        public string TrackerKey { get; set; }
        public string TrackerUrl { get; set; }
    }
}
