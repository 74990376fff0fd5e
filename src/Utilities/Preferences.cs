/*
 * Single shared set of user settings built on PreferencesBase, where each value is read and
 * written through the base indexer by property name. The attributes give each setting user scope
 * and a default parsed from text: AppPlayed false, a rest interval of 15 minutes and a work
 * interval of 45 minutes. Getters cast the stored object directly, so a stored value of another
 * type throws InvalidCastException.
 */
using System;
using System.Configuration;
using TalvaVel.Common.Utilities;

namespace TalvaVel.DeskRest.Utilities
{
    internal class Preferences : PreferencesBase
    {
        /// <summary>
        /// The private constructor and the static constructor make Instance the only object of this
        /// type.
        /// </summary>
        private Preferences()
        {
        }

        static Preferences()
        {
            Instance = new Preferences();
        }

        public static Preferences Instance { get; }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AppPlayed
        {
            get
            {
                return (bool)this[nameof(AppPlayed)];
            }
            set
            {
                this[nameof(AppPlayed)] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("00:15:00")]
        public TimeSpan AppRestInterval
        {
            get
            {
                return (TimeSpan)this[nameof(AppRestInterval)];
            }
            set
            {
                this[nameof(AppRestInterval)] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("00:45:00")]
        public TimeSpan AppWorkInterval
        {
            get
            {
                return (TimeSpan)this[nameof(AppWorkInterval)];
            }
            set
            {
                this[nameof(AppWorkInterval)] = value;
            }
        }
    }
}
