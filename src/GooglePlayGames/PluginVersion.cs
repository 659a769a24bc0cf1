namespace GooglePlayGames
{
    /// <summary>
    /// Current Play Games plugin version information.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// Version (in integer form).
        /// </summary>
        public const int VersionInt = 2320;

        /// <summary>
        /// Version (human readable string form).
        /// </summary>
        public const string VersionString = "0.9.10";

        /// <summary>
        /// Minimum GMS Core version code supported by this version of the plugin.
        /// </summary>
        public const long MinGmsCoreVersionCode = 6111000L;
    }
}
