/*
 * A user-scoped settings store built on ApplicationSettingsBase, holding the product, silence,
 * service and launcher switches plus the tracker id. Each property reads and writes through the
 * base indexer under its own name. A setter therefore raises OnPropertyChanged, which saves the
 * change.
 */
using System.ComponentModel;
using System.Configuration;

namespace TalvaVel.Common.Utilities
{
    internal class PreferencesBase : ApplicationSettingsBase
    {
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ProductEnabled
        {
            get
            {
                return (bool)this[nameof(ProductEnabled)];
            }
            set
            {
                this[nameof(ProductEnabled)] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ProductSilenced
        {
            get
            {
                return (bool)this[nameof(ProductSilenced)];
            }
            set
            {
                this[nameof(ProductSilenced)] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ServiceEnabled
        {
            get
            {
                return (bool)this[nameof(ServiceEnabled)];
            }
            set
            {
                this[nameof(ServiceEnabled)] = value;
            }
        }

        /// <summary>
        /// Launcher copies this into the registry on Initiate and writes it back whenever its
        /// Enabled changes.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool LauncherEnabled
        {
            get
            {
                return (bool)this[nameof(LauncherEnabled)];
            }
            set
            {
                this[nameof(LauncherEnabled)] = value;
            }
        }

        /// <summary>
        /// Starts empty; Tracker fills it with a new GUID on its first Initiate and reuses it
        /// afterwards.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TrackerId
        {
            get
            {
                return (string)this[nameof(TrackerId)];
            }
            set
            {
                this[nameof(TrackerId)] = value;
            }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base call raises PropertyChanged before the write to disk.
            base.OnPropertyChanged(sender, e);

            // Nothing else calls Save: each change is kept at once.
            Save();
        }
    }
}
