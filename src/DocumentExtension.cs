using Finkit.ManicTime.Shared.Logging;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Newtonsoft.Json;
using System;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Plugins.Socket;

/// <summary>
/// Defines web socket behavior within this application. Refreshes the collection upon reciving a message.
/// </summary>
public class DocumentExtension : WebSocketBehavior
{
    public DocumentExtension()
    {
        // The server does not negotiate any extensions the browser requests, such as compression.
        this.IgnoreExtensions = true;
    }

    protected override void OnMessage(WebSocketSharp.MessageEventArgs e)
    {
        var browserMessage = JsonConvert.DeserializeObject<BrowserMessage>(e.Data);
        // Key is the lowercased process name, so each browser keeps only its latest message. Each
        // message must carry a ProcessName for this lookup.
        DocumentSocketServer.DocumentCache[browserMessage.ProcessName.ToLower()] = new BrowserMessageContainer(browserMessage);
    }

    protected override void OnOpen()
    {
        // This method is triggered when connections are opened.
    }

    protected override void OnClose(CloseEventArgs e)
    {
        // This method is triggered when a connection is closed.
    }

    protected override void OnError(ErrorEventArgs e)
    {
        // This method is triggered when an error occurs. 
    }
}
