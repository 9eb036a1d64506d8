// Replacement for Sentry.Serilog, which no registry here serves: a Serilog sink that hands on to
// the Sentry SDK, with the members this plug-in calls.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    /// <summary>
    /// Sentry options with the Serilog levels from which events become breadcrumbs and events.
    /// </summary>
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    /// <summary>
    /// Starts the SDK, sends Serilog events on to it, and closes it (which flushes) when disposed.
    /// </summary>
    public sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= _options.MinimumEventLevel)
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = message, Level = ToSentryLevel(logEvent.Level) });
            if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
                SentrySdk.AddBreadcrumb(message, level: ToBreadcrumbLevel(logEvent.Level));
        }

        public void Dispose() => _sdk.Dispose();

        private static SentryLevel ToSentryLevel(LogEventLevel level) => level switch
        {
            LogEventLevel.Fatal => SentryLevel.Fatal,
            LogEventLevel.Error => SentryLevel.Error,
            LogEventLevel.Warning => SentryLevel.Warning,
            LogEventLevel.Information => SentryLevel.Info,
            _ => SentryLevel.Debug
        };

        private static BreadcrumbLevel ToBreadcrumbLevel(LogEventLevel level) => level switch
        {
            LogEventLevel.Fatal => BreadcrumbLevel.Fatal,
            LogEventLevel.Error => BreadcrumbLevel.Error,
            LogEventLevel.Warning => BreadcrumbLevel.Warning,
            LogEventLevel.Information => BreadcrumbLevel.Info,
            _ => BreadcrumbLevel.Debug
        };
    }
}

namespace Serilog
{
    /// <summary>
    /// Lets the Sentry sink be added with WriteTo.Sentry(options => ...).
    /// </summary>
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration, Action<SentrySerilogOptions> configureOptions)
        {
            var options = new SentrySerilogOptions();
            configureOptions(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }
}
