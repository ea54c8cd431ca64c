using System;

namespace GooglePlayGames
{
    /// <summary>
    /// Compile-time constants: callers in other assemblies copy these values in at build time, so
    /// changing one needs those callers rebuilt. Keys are strings, so their leading zeros are kept.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// Constant string representing the plugin version for C++ gpg file.
        /// </summary>
        public const String VersionKeyCPP = "00911";
        
        /// <summary>
        /// Constant string representing the plugin version for U5 gpg file.
        /// </summary>
        public const String VersionKeyU5 = "00915";

        /// <summary>
        /// The integer version of the plugin.
        /// </summary>
        public const int VersionInt = 2337;

        /// <summary>
        /// The string **display** version of the plugin.
        /// </summary>
        public const String VersionString = "0.9.21";

        /// <summary>
        /// Constant string representing the plugin version for iOS and other platforms.
        /// </summary>
        public const String VersionKey = "00921";

        /// <summary>
        /// Contains the minimum version of GMS core we expect can handle.
        /// </summary>
        public const int MinGmsCoreVersionCode = 0;
    }
}
