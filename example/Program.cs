// Plays the ManicTime host's part: loads the plug-in, then asks it about each process name read from standard input.
using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Plugins.Socket;
using System;
using System.Collections.Generic;
using System.Reflection;

var registry = new ServiceRegistry();
foreach (var type in typeof(PluginRegistrator).Assembly.GetTypes())
{
    if (type.GetCustomAttribute<PluginAttribute>() != null)
    {
        Activator.CreateInstance(type, registry);
    }
}

var documentRetreiver = registry.Get<IDocumentRetreiver>();
var statusProvider = registry.Get<IApplicationStatusProvider>();
string processName;
while ((processName = Console.ReadLine()) != null)
{
    var document = documentRetreiver.GetDocument(new ApplicationInfo { ProcessName = processName });
    var status = statusProvider.GetApplicationStatus(new ActiveProcess { ProcessName = processName }, IntPtr.Zero);
    Console.WriteLine(processName + ": " + (document == null ? "no document" : $"{document.DocumentGroupName} {document.DocumentName} {document.DocumentType} \"{document.Title}\"") + ", status " + status);
}

/// <summary>
/// The host's service registry: keeps the instances by their type.
/// </summary>
class ServiceRegistry : IServiceRegistry
{
    private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

    public void RegisterInstance<T>(T instance)
    {
        instances[typeof(T)] = instance;
    }

    public T Get<T>()
    {
        return (T)instances[typeof(T)];
    }
}
