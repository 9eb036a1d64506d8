using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Модуль плагина
    /// </summary>
    public static class Main
    {
        /// <summary>
        /// Запускает модуль; он не регистрирует ничего, что нужно освобождать, в subscriptions
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            Log.Information("Run module project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}, terminal:{TerminalName}", projectName, releaseVersion, releaseType, PluginContext.Operations.GetHostTerminal().Name);
        }

        /// <summary>
        /// Останавливает модуль
        /// </summary>
        public static void Stop()
        {
            Log.Information("Stop module");
        }
    }
}
