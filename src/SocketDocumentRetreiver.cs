using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

namespace Plugins.Socket;

public class SocketDocumentRetreiver : IDocumentRetreiver
{
    /// <summary>
    /// Retreives the service DocumentSocketServer which is a web socket server.
    /// </summary>
    DocumentSocketServer socketDocumentRetreiver;

    public SocketDocumentRetreiver()
    {
        this.socketDocumentRetreiver = new DocumentSocketServer();
    }
    public DocumentInfo GetDocument(ApplicationInfo application)
    {
        return DocumentSocketServer.GetDocument(application.ProcessName);
    }
}
