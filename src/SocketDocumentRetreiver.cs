using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

namespace Plugins.Socket;

public class SocketDocumentRetreiver : IDocumentRetreiver
{
    /// <summary>
    /// Retreives the service DocumentSocketServer which is a web socket server.
    /// </summary>
    DocumentSocketServer documentSocketServer;

    public SocketDocumentRetreiver()
    {
        // Held for the retriever's lifetime; lookups still go through static members.
        this.documentSocketServer = new DocumentSocketServer();
    }
    public DocumentInfo GetDocument(ApplicationInfo application)
    {
        return DocumentSocketServer.GetDocument(application.ProcessName);
    }
}
