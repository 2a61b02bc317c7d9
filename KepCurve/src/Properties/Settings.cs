using System.Configuration;

namespace KepCurve.Properties
{
    /// <summary>
    /// The user's settings, kept between runs.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The folder that holds one folder per star project.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DataDirectory
        {
            get { return (string)this["DataDirectory"]; }
            set { this["DataDirectory"] = value; }
        }
    }
}
