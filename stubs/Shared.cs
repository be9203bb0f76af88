// Stand-in for the ManicTime host's assemblies, which no registry serves: only the members that src/ calls.
using System;

namespace Finkit.ManicTime.Shared.Logging
{
    public static class ApplicationLog
    {
        public static void WriteInfo(string message)
        {
            Console.Out.WriteLine(message);
        }

        public static void WriteError(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }
}

namespace Finkit.ManicTime.Shared.Helpers
{
    public static class UrlHelper
    {
        public static Uri ExtractUrl(string url)
        {
            return new Uri(url);
        }
    }
}

namespace Finkit.ManicTime.Shared.DocumentTracking
{
    public static class DocumentTypes
    {
        public const string WebSite = "WebSite";
    }
}

namespace Finkit.ManicTime.Shared.Plugins
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAttribute : Attribute
    {
    }

    public interface IServiceRegistry
    {
        void RegisterInstance<T>(T instance);
    }
}
