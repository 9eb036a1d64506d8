// Stand-in for Resto.Front.Api, the till's front API, which no registry serves and whose host
// program is not rebuilt here: only the members this plug-in calls. The till log goes to the
// console and the host operations answer this machine. Nothing here checks, grants or skips a
// licence.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Resto.Front.Api
{
    /// <summary>
    /// A plug-in that the till creates to start and disposes to stop.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// The till log.
    /// </summary>
    public interface ILog
    {
        void Error(string message, Exception exception);
        void Error(string message);
        void Info(string message);
        void Warn(string message);
    }

    /// <summary>
    /// The till's operations that the plug-in calls.
    /// </summary>
    public interface IOperationService
    {
        Terminal GetHostTerminal();
        Restaurant GetHostRestaurant();
    }

    /// <summary>
    /// The terminal the till runs on.
    /// </summary>
    public class Terminal
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// The restaurant the till belongs to.
    /// </summary>
    public class Restaurant
    {
        public string Name { get; set; }
        public string DepartmentCode { get; set; }
    }

    /// <summary>
    /// The till's services; settable so that a test can put in its own.
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; } = new ConsoleLog();
        public static IOperationService Operations { get; set; } = new MachineOperations();
    }

    /// <summary>
    /// Writes each till log line with its level to the console.
    /// </summary>
    public class ConsoleLog : ILog
    {
        public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message} {exception}");
        public void Error(string message) => Console.WriteLine($"ERROR {message}");
        public void Info(string message) => Console.WriteLine($"INFO {message}");
        public void Warn(string message) => Console.WriteLine($"WARN {message}");
    }

    /// <summary>
    /// Answers this machine as the host terminal and restaurant.
    /// </summary>
    public class MachineOperations : IOperationService
    {
        public Terminal GetHostTerminal() => new Terminal
        {
            Id = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))),
            Name = Environment.MachineName
        };

        public Restaurant GetHostRestaurant() => new Restaurant
        {
            Name = Environment.MachineName,
            DepartmentCode = Environment.UserDomainName
        };
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// Names the plug-in's module in the till's licence; it only carries the id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
