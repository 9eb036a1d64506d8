/*
 * Tests drive EntryPoint as the till does, constructing it to start and disposing it to stop, and
 * read what reached the till log through a recording ILog placed in the static till PluginContext.
 * They check the start lines and Sentry state, the stop lines, that a failing start is logged as
 * an error with its exception, and how the IikoSink turns Serilog levels into till log calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

// Serilog's Log, the Sentry SDK and the till context are static and shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    /// <summary>
    /// The plug-in's jobs, run through EntryPoint as the till creates and disposes it.
    /// </summary>
    public class EntryPointTests
    {
        private readonly RecordingLog _log = new RecordingLog();

        /// <summary>
        /// xUnit makes a new instance for each test, so this resets the shared statics before every
        /// test, undoing the failing operations one test puts in.
        /// </summary>
        public EntryPointTests()
        {
            PluginContext.Log = _log;
            PluginContext.Operations = new MachineOperations();
        }

        [Fact]
        public void StartLogsModuleRunThenStartWarningAndSendsTheWarningToSentry()
        {
            // MachineOperations answers the machine name, so the name read here matches the one
            // Main.Run logs.
            var terminalName = PluginContext.Operations.GetHostTerminal().Name;
            using (new EntryPoint())
            {
                // Serilog renders string property values in quotes, which is why the expected
                // lines quote them; the order must be the Run line, then the Start warning.
                Assert.Equal(new[]
                {
                    ("Info", $"Run module project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\", terminal:\"{terminalName}\""),
                    ("Warn", $"Start project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\"")
                }, _log.Lines.Select(line => (line.Level, line.Message)));
                Assert.True(SentrySdk.IsEnabled);
                // A non-empty last event id shows that at least one event reached Sentry.
                Assert.NotEqual(SentryId.Empty, SentrySdk.LastEventId);
            }
        }

        [Fact]
        public void StopLogsModuleStopClosesSentryAndEndsWithPluginStopped()
        {
            var plugin = new EntryPoint();
            // Drops the start lines so that only what the stop logs is compared.
            _log.Lines.Clear();

            plugin.Dispose();

            Assert.Equal(new[] { ("Info", "Stop module"), ("Info", "Plugin stopped.") }, _log.Lines.Select(line => (line.Level, line.Message)));
            Assert.False(SentrySdk.IsEnabled);
        }

        [Fact]
        public void StartFailureGoesToTillLogAsErrorAndPluginStillStops()
        {
            PluginContext.Operations = new FailingOperations();

            var plugin = new EntryPoint();

            // Only the error is logged, so no Start warning follows a failed start.
            var line = Assert.Single(_log.Lines);
            Assert.Equal(("Error", "Host terminal is unavailable"), (line.Level, line.Message));
            Assert.IsType<InvalidOperationException>(line.Exception);
            plugin.Dispose();
            Assert.Equal(("Info", "Plugin stopped."), (_log.Lines.Last().Level, _log.Lines.Last().Message));
        }

        [Fact]
        public void IikoSinkMapsSerilogLevelsOntoTillLog()
        {
            var exception = new InvalidOperationException("broken");
            // Disposing the logger before the asserts ends it and its sink.
            using (var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(exception, "Failed {Code}", 7);
                logger.Error("Failed");
                logger.Information("Done");
                logger.Warning("Careful");
            }

            // The integer property renders without quotes as "Failed 7"; only the two-argument
            // Error carries the exception.
            Assert.Equal(new (string, string, Exception)[]
            {
                ("Error", "Failed 7", exception), ("Error", "Failed", null), ("Info", "Done", null), ("Warn", "Careful", null)
            }, _log.Lines);
        }

        private sealed class RecordingLog : ILog
        {
            /// <summary>
            /// Each call becomes one tuple, with a null exception for the overloads that take none.
            /// </summary>
            public List<(string Level, string Message, Exception Exception)> Lines { get; } = new List<(string, string, Exception)>();

            public void Error(string message, Exception exception) => Lines.Add(("Error", message, exception));
            public void Error(string message) => Lines.Add(("Error", message, null));
            public void Info(string message) => Lines.Add(("Info", message, null));
            public void Warn(string message) => Lines.Add(("Warn", message, null));
        }

        private sealed class FailingOperations : IOperationService
        {
            public Terminal GetHostTerminal() => throw new InvalidOperationException("Host terminal is unavailable");
            public Restaurant GetHostRestaurant() => throw new InvalidOperationException("Host restaurant is unavailable");
        }
    }
}
