/*
 * Forwards each rendered Serilog event to the host plugin log.
 */
using System;
using Serilog.Core;
using Serilog.Events;
using Resto.Front.Api;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        /// <summary>
        /// Only Error and Information keep their level; Verbose, Debug, Warning and Fatal all go to
        /// Warn, and the exception is passed on only for Error.
        /// </summary>
        public void Emit(LogEvent logEvent)
        {
            // Fills template properties into the text, formatted with the provider given at
            // construction, which may be null.
            var message = logEvent.RenderMessage(_formatProvider);
            if (logEvent.Level == LogEventLevel.Error && logEvent.Exception != null)
            {
                PluginContext.Log.Error(message, logEvent.Exception);
            }
            else if (logEvent.Level == LogEventLevel.Error)
            {
                PluginContext.Log.Error(message);
            }
            else if (logEvent.Level == LogEventLevel.Information)
            {
                PluginContext.Log.Info(message);
            }
            else
            {
                PluginContext.Log.Warn(message);
            }
        }
    }
}
