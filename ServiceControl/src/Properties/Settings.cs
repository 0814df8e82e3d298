/*
 * Holds two per-user settings, the window position and the run-at-startup flag, in an
 * ApplicationSettingsBase. Default is one shared, synchronized instance, and changes to it persist
 * only once Save is called on it.
 */
using System.Configuration;
using System.Drawing;

namespace ServiceControl.Properties
{
    /// <summary>
    /// User settings: the window location and the run-at-startup flag.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point Location
        {
            get { return (Point)this["Location"]; }
            set { this["Location"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool RunAtStartup
        {
            get { return (bool)this["RunAtStartup"]; }
            set { this["RunAtStartup"] = value; }
        }
    }
}
