using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

namespace Plugins.Socket;

/// <summary>
/// Used to register custom plugins in ManicTime.
/// </summary>
[Plugin]
public class PluginRegistrator
{
    /// <summary>
    /// Register document provider that provides document data from a browser extension, and the browsers' application status provider.
    /// </summary>
    /// <param name="serviceRegistry"></param>
    public PluginRegistrator(IServiceRegistry serviceRegistry)
    {
        // Constructing the retriever creates the DocumentSocketServer, so listening begins when
        // the plugin registers.
        serviceRegistry.RegisterInstance<IDocumentRetreiver>(new SocketDocumentRetreiver());
        // Marks chrome and msedge as active.
        serviceRegistry.RegisterInstance<IApplicationStatusProvider>(new ChromeApplicationStatusProvider());
    }
}
