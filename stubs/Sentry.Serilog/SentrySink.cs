// Small working replacement for the Sentry.Serilog sink, which is not served: it hands on to the served
// Sentry SDK, turning Serilog events into breadcrumbs and Sentry events.
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// Left unset, both levels default to Verbose here, so every Serilog event becomes both a
        /// breadcrumb and a Sentry event, unlike Sentry.Serilog, whose options default to
        /// Information for breadcrumbs and Error for events.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration,
            Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }

    internal sealed class SentrySink : ILogEventSink, IDisposable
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
            var (level, breadcrumbLevel) = ToSentryLevels(logEvent.Level);
            if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: breadcrumbLevel);
            }

            if (logEvent.Level >= _options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = message, Level = level });
            }
        }

        // Closes the SDK, which flushes what is still queued.
        public void Dispose()
        {
            _sdk.Dispose();
        }

        private static (SentryLevel, BreadcrumbLevel) ToSentryLevels(LogEventLevel level)
        {
            switch (level)
            {
                case LogEventLevel.Information:
                    return (SentryLevel.Info, BreadcrumbLevel.Info);
                case LogEventLevel.Warning:
                    return (SentryLevel.Warning, BreadcrumbLevel.Warning);
                case LogEventLevel.Error:
                    return (SentryLevel.Error, BreadcrumbLevel.Error);
                case LogEventLevel.Fatal:
                    return (SentryLevel.Fatal, BreadcrumbLevel.Fatal);
                default:
                    return (SentryLevel.Debug, BreadcrumbLevel.Debug);
            }
        }
    }
}
