/*
 * Constants shared by plugin startup and logging: the license module id, log endpoints and release
 * metadata.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/23";
        public const string ElkUrl = "https://crm4rest.elk.example";

        /// <summary>
        /// Also passed to SailPlay.Main.Run and written in the startup log line.
        /// </summary>
        public const string ReleaseVersion = "0.32.7";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";

        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
