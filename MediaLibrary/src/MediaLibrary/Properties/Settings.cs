/*
 * Typed, user-scoped application settings for the media library: the folder browser root, the
 * do-not-show-again choices of the two removal notices, the volumes, and the shuffle and repeat
 * flags.
 */
using System.Configuration;

namespace MediaLibrary.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one shared instance so that it can be read and written from
        /// several threads; Default always returns that instance.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FolderBrowserRoot
        {
            // Each property reads and writes the settings store under its own name and casts to
            // the declared type; user-scoped values persist only after Save is called on the
            // instance.
            get { return (string)this["FolderBrowserRoot"]; }
            set { this["FolderBrowserRoot"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool RemoveFileNotificationDoNotShowAgain
        {
            get { return (bool)this["RemoveFileNotificationDoNotShowAgain"]; }
            set { this["RemoveFileNotificationDoNotShowAgain"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool RemoveFolderNotificationDoNotShowAgain
        {
            get { return (bool)this["RemoveFolderNotificationDoNotShowAgain"]; }
            set { this["RemoveFolderNotificationDoNotShowAgain"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.5")]
        public double TrackVolume
        {
            get { return (double)this["TrackVolume"]; }
            set { this["TrackVolume"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShuffleTrackFlag
        {
            get { return (bool)this["ShuffleTrackFlag"]; }
            set { this["ShuffleTrackFlag"] = value; }
        }

        /// <summary>
        /// The default is the text Null, a four-letter string rather than a null reference.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Null")]
        public string RepeatTrackFlag
        {
            get { return (string)this["RepeatTrackFlag"]; }
            set { this["RepeatTrackFlag"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.5")]
        public double VideoVolume
        {
            get { return (double)this["VideoVolume"]; }
            set { this["VideoVolume"] = value; }
        }
    }
}
