/*
 * Holds compile-time constants naming the plugin's version, its release keys, a minimum services
 * version code and a dependency constraint string; being const, their values are copied into any
 * assembly that reads them.
 */
namespace GooglePlayGames
{
    public class PluginVersion
    {
        public const string VersionKeyCPP = "00911";
        public const string VersionKeyU5 = "00915";

        public const string VersionKey27Patch = "00927a";

        public const string VersionKeyJarResolver = "00928";

        public const string VersionKeyNativeCRM = "00930";

        public const string VersionKeyJNIStats = "00934";

        public const string VersionKeyJarResolverDLL = "00935";

        public const int VersionInt = 2358;
        public const string VersionString = "0.9.36";
        public const string VersionKey = "00936";

        public const int MinGmsCoreVersionCode = 8487000;
        public const string PlayServicesVersionConstraint =
            "10.0.1";

    }
}
