/*
 * Starts and stops the plugin inside the iiko Front host. The constructor configures Serilog to
 * write both to Sentry and to the host log, initializes the SailPlay context and the view session,
 * and then passes the shared subscriptions stack to Main.Run. Dispose undoes this: it stops Main,
 * disposes whatever the stack holds, shuts down the view session and flushes Serilog, logging each
 * failure and carrying on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.LogEventSinks;
using Plugin.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Serilog;
using Serilog.Events;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin {
        /// <summary>
        /// A stack, so Dispose releases subscriptions in the reverse of the order they were pushed.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            
            // A failing step skips every step after it, and the exception is logged instead of
            // leaving the constructor.
            try
            {
                // The logger is set up first so that the later steps can log through Serilog.
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // This is logged at Warning so that it reaches Sentry as an event, because
                // MinimumEventLevel below is Warning.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception exception)
            {
                // This uses the host log because the failure may have happened before Serilog was
                // configured.
                PluginContext.Log.Error(exception.Message, exception);
            }
        }
        
        private void InitializeComponents()
        {
            InitializeLogger();
            Plugin.SailPlay.PluginContext.Initialize();
        }
        
        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = Consts.SentryDsn;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 100;
                    options.Environment = Consts.ReleaseType;
                    options.Release = Consts.ReleaseVersion;
                    // Information and higher become breadcrumbs. Warning and higher are sent as
                    // events.
                    options.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    options.MinimumEventLevel = LogEventLevel.Warning;
                    options.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    options.DefaultTags.Add("SourceName", Consts.SourceName);
                    options.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    options.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                    // This reads the host terminal and restaurant while the logger is being built,
                    // so a failure here aborts startup.
                    AddIikoTags(options);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions options)
        {
            var hostTerminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", hostTerminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", hostTerminal.Name);
            
            var hostRestaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", hostRestaurant.Name);
            options.DefaultTags.Add("DepartmentCode", hostRestaurant.DepartmentCode);
        }

        public void Dispose()
        {
            // Each teardown step has its own try block, so one failure does not stop the rest.
            // InvalidComObjectException is ignored without logging.
            try { Main.Stop(); }
            catch (InvalidComObjectException) { }
            catch (Exception e) { PluginContext.Log.Error(e.Message, e); }
            
            // Pop runs before Dispose, so an entry whose Dispose throws is still removed and the
            // loop ends.
            while (subscriptions.Any())
            {
                try { subscriptions.Pop().Dispose(); }
                catch (InvalidComObjectException) { }
                catch (Exception e) { PluginContext.Log.Error(e.Message, e); }
            }
            
            try { ViewSession.Shutdown(); }
            catch (Exception e) { PluginContext.Log.Error(e.Message, e); }
            
            // Flushing happens last, after every other teardown step, so the events those steps
            // logged are delivered.
            Log.CloseAndFlush();
                
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
