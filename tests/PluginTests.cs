/*
 * Tests for the plugin's entry point and its Serilog sink, checked through what reaches the host's
 * till log. TillLog swaps in a console-backed till log, sends Console.Out to a buffer while the
 * action runs, and returns the captured lines. The tests share static state (PluginContext,
 * Serilog's global Log and the Sentry SDK), so parallel runs are turned off for the whole
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    // The host's part is done as the example does it: a till log that writes to the console, which the
    // tests read.
    public class PluginTests
    {
        private static List<string> TillLog(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            PluginContext.Log = new ConsoleLog();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // This restore sits in finally so that an action that throws does not leave later
                // tests writing into this test's buffer.
                Console.SetOut(console);
            }

            // Blank lines are dropped, so each till log entry is one list item that can be
            // compared exactly.
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        [Fact]
        public void IikoSinkRoutesEachLevelToTheTillLog()
        {
            var lines = TillLog(() =>
            {
                using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger())
                {
                    logger.Error(new Exception("boom"), "failed");
                    logger.Error("error");
                    logger.Information("info");
                    logger.Fatal("fatal");
                    logger.Debug("debug");
                }
            });

            // Error keeps ERROR and adds the exception message in parentheses, so "failed" with
            // "boom" gives "ERROR failed (boom)"; Information gives INFO, and both Fatal and Debug
            // arrive as WARN.
            Assert.Equal(new[] { "ERROR failed (boom)", "ERROR error", "INFO info", "WARN fatal", "WARN debug" }, lines);
        }

        [Fact]
        public void LoadWritesTheStartLineForAHostWithNoParts()
        {
            var lines = TillLog(() => Program.Main(new string[0]));

            Assert.Contains("INFO Start project:iiko-sailplay, version:0.32.7, env:dev", lines);
            Assert.DoesNotContain(lines, line => line.StartsWith("ERROR"));
        }

        [Fact]
        public void LoadFailureIsLoggedAndUnloadStillRuns()
        {
            var lines = TillLog(() =>
            {
                // With no host operations, loading throws; the asserts below expect that error as
                // the first line and the stop message as the last, so Dispose still runs its
                // unload.
                PluginContext.Operations = null;
                new EntryPoint().Dispose();
            });

            Assert.StartsWith("ERROR", lines.First());
            Assert.Equal("INFO Plugin stopped.", lines.Last());
        }

        [Fact]
        public void UnloadStopsTheLoyaltyModuleAndDisposesItsSubscriptionBeforeItStops()
        {
            var lines = TillLog(() => Program.Main(new[] { "Till 1", "Group 1", "Restaurant 1" }));

            // Only the last three lines are compared, to pin the shutdown order: the loyalty
            // module stops, then its subscription ends, then the plugin reports that it has
            // stopped.
            Assert.Equal(new[] { "INFO Loyalty module stopped", "INFO Loyalty subscription ended", "INFO Plugin stopped." },
                lines.Skip(lines.Count - 3));
        }

        [Fact]
        public void WarningsReachSentryAsEventsWithTheHostTags()
        {
            var sent = new List<SentryEvent>();
            TillLog(() =>
            {
                PluginContext.Operations = new HostOperations("Till 1", "Group 1", "Restaurant 1");
                // The processor is added after the plugin is built, because the scope it changes
                // belongs to the SDK that this construction starts.
                var plugin = new EntryPoint();
                // Dropping each event here keeps it off the network.
                SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(sentryEvent =>
                {
                    sent.Add(sentryEvent);
                    return null;
                }));
                Log.Information("information");
                Log.Warning("warning");
                plugin.Dispose();
            });

            // Only the warning becomes an event; the information entry is logged but is not sent
            // as an event.
            var warning = Assert.Single(sent);
            Assert.Equal(SentryLevel.Warning, warning.Level);
            // The release and environment match the version and env in the start line, and the tag
            // carries the terminal name passed to HostOperations.
            Assert.Equal("0.32.7", warning.Release);
            Assert.Equal("dev", warning.Environment);
            Assert.Equal("Till 1", warning.Tags["TerminalName"]);
        }
    }
}
