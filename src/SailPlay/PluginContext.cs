using Resto.Front.Api;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Контекст модуля: сервисы кассы, с которыми работает модуль
    /// </summary>
    public static class PluginContext
    {
        /// <summary>
        /// Операции кассы
        /// </summary>
        public static IOperationService Operations { get; private set; }

        /// <summary>
        /// Запоминает сервисы кассы как контекст модуля
        /// </summary>
        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
