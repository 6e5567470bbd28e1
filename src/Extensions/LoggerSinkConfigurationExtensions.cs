/*
 * Adds a WriteTo.IikoSink() call to Serilog configuration, creating an IikoSink with the optional
 * format provider used to render messages.
 */
using System;
using Serilog;
using Serilog.Configuration;
using Plugin.LogEventSinks;

namespace Plugin.Extensions
{
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            return loggerConfiguration.Sink(new IikoSink(formatProvider));
        }
    }
}
