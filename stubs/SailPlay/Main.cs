// Plain stand-in for the SailPlay loyalty module, whose code is not in this repository: it logs what it
// was run with and registers one subscription for the plug-in to dispose on unload.
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlay
{
    public static class PluginContext
    {
        public static void Initialize(string releaseType)
        {
        }
    }

    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType,
            string releaseVersion)
        {
            Log.Information("Loyalty module started: {ProjectName} {ReleaseVersion} {ReleaseType}",
                projectName, releaseVersion, releaseType);
            subscriptions.Push(new Subscription());
        }

        public static void Stop()
        {
            Log.Information("Loyalty module stopped");
        }

        private sealed class Subscription : IDisposable
        {
            public void Dispose()
            {
                Log.Information("Loyalty subscription ended");
            }
        }
    }
}
