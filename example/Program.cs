using System;
using Resto.Front.Api;

namespace Example
{
    // Does the till program's part and no more: hands the plug-in a till log and host data taken from
    // the arguments (terminal, terminals group, restaurant), loads the plug-in and unloads it.
    public static class Program
    {
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new HostOperations(Argument(args, 0), Argument(args, 1), Argument(args, 2));
            new Plugin.EntryPoint().Dispose();
        }

        private static string Argument(string[] args, int index)
        {
            return index < args.Length ? args[index] : null;
        }
    }

    public sealed class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine($"INFO {message}");
        public void Warn(string message) => Console.WriteLine($"WARN {message}");
        public void Error(string message) => Console.WriteLine($"ERROR {message}");
        public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message} ({exception.Message})");
    }

    // A name left out leaves that host part null.
    public sealed class HostOperations : IOperationService
    {
        private readonly Terminal _terminal;
        private readonly TerminalsGroup _terminalsGroup;
        private readonly Restaurant _restaurant;

        public HostOperations(string terminalName, string terminalsGroupName, string restaurantName)
        {
            _terminal = terminalName == null ? null : new Terminal { Id = Guid.NewGuid(), Name = terminalName };
            _terminalsGroup = terminalsGroupName == null
                ? null
                : new TerminalsGroup { Id = Guid.NewGuid(), Name = terminalsGroupName };
            _restaurant = restaurantName == null ? null : new Restaurant { Name = restaurantName };
        }

        public Terminal GetHostTerminal() => _terminal;
        public TerminalsGroup GetHostTerminalsGroup() => _terminalsGroup;
        public Restaurant GetHostRestaurant() => _restaurant;
    }
}
