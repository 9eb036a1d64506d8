namespace Plugin
{
    /// <summary>
    /// Константы
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// Идентификатор плагина в лицензии
        /// </summary>
        public const int PluginLicenseModuleId = 21016318;
        
        /// <summary>
        /// URL сервиса sentry
        /// </summary>
        public const string SentryDsn = "https://00000000000000000000000000000000@sentry.example/1";
        
        /// <summary>
        /// URL сервиса ELK
        /// </summary>
        public const string ElkUrl = "https://logs.elk.example";
        
        /// <summary>
        /// Версия плагина
        /// </summary>
        public const string ReleaseVersion = "10.11.23";
        
        /// <summary>
        /// Тип окружения
        /// </summary>
        public const string ReleaseType = "dev";

        /// <summary>
        /// Проект
        /// </summary>
        public const string ProjectName = "iiko-sailplay";
        
        /// <summary>
        /// Источник
        /// </summary>
        public const string SourceName = "plugin";

        /// <summary>
        /// Наименование плагина
        /// </summary>
        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
