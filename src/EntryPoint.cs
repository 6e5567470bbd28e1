/*
 * Starts and stops the plugin inside the host front. The constructor configures Serilog with
 * Sentry and host-log sinks, initializes the view session and SailPlay context, then runs
 * SailPlay.Main, which receives a shared stack for its disposables. Dispose reverses this: it
 * stops SailPlay.Main, pops and disposes each stacked subscription, shuts the view session down
 * and then flushes Serilog. Failures in these steps are logged to the host log rather than
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;

namespace Plugin
{
    /// <summary>
    /// Ties plugin loading to the license module id from Consts.
    /// </summary>
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    // ReSharper disable once UnusedType.Global
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Handed to SailPlay.Main.Run and emptied in Dispose; being a stack, items are disposed in
        /// reverse order of pushing.
        /// </summary>
        private readonly Stack<IDisposable> _subscriptions;

        public EntryPoint()
        {
            _subscriptions = new Stack<IDisposable>();
            // Any exception skips the remaining startup steps but is only logged, so the host
            // still gets a constructed plugin.
            try
            {
                // Runs first so Serilog is configured before the view session and SailPlay start.
                InitializeComponents();
                ViewSession.Initialize();
                SailPlay.Main.Run(_subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                PluginContext.Log.Info(
                    $"Start project:{Consts.ProjectName}, " +
                    $"version:{Consts.ReleaseVersion}, " +
                    $"env:{Consts.ReleaseType}");
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize(Consts.ReleaseType);
        }

        private static void InitializeLogger()
        {
            // Events go both to Sentry and to the host log through IikoSink; with no minimum level
            // set, Serilog passes Information and above.
            Log.Logger = new LoggerConfiguration()
                         .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                         .Enrich.WithProperty("SourceName", Consts.SourceName)
                         .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                         .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                         .WriteTo.Sentry(options =>
                         {
                             options.Dsn = Consts.SentryDsn;
                             options.SendDefaultPii = true;
                             options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                             options.MaxBreadcrumbs = 200;
                             options.Environment = Consts.ReleaseType;
                             options.Release = Consts.ReleaseVersion;
                             // Information events become breadcrumbs, while only Warning and above
                             // are sent to Sentry as events.
                             options.MinimumBreadcrumbLevel = LogEventLevel.Information;
                             options.MinimumEventLevel = LogEventLevel.Warning;
                             AddIikoTags(options);
                         })
                         .WriteTo.IikoSink()
                         .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions options)
        {
            // The null-conditionals yield a null tag value when the host returns no terminal,
            // group or restaurant.
            var terminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", terminal?.Id.ToString());
            options.DefaultTags.Add("TerminalName", terminal?.Name);

            var terminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
            options.DefaultTags.Add("TerminalsGroupId", terminalsGroup?.Id.ToString());
            options.DefaultTags.Add("TerminalsGroupName", terminalsGroup?.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", restaurant?.Name);
            options.DefaultTags.Add("DepartmentCode", restaurant?.DepartmentCode);
            options.DefaultTags.Add("CompanyName", restaurant?.CompanyName);
            options.DefaultTags.Add("DepartmentId", restaurant?.DepartmentId.ToString());
        }

        public void Dispose()
        {
            try
            {
                // Invalid COM object errors are ignored silently; any other error is logged and
                // shutdown continues.
                SailPlay.Main.Stop();
            }
            catch (InvalidComObjectException)
            {
                // ignored
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Pop runs before Dispose, so a throwing item is still removed; each failure is logged
            // and the remaining items are still disposed.
            while (_subscriptions.Any())
            {
                try
                {
                    _subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // ignored
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes pending Sentry events; the final message goes to the host log directly
            // because Serilog is closed by now.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
