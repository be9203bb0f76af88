using Finkit.ManicTime.Shared.Logging;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Finkit.ManicTime.Shared.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;
using WebSocketSharp.Server;

namespace Plugins.Socket;

/// <summary>
/// Represents a socket server for retrieving documents from browser extensions.
/// </summary>
public class DocumentSocketServer
{
    /// <summary>
    /// Static, so all sessions share one cache; constructing another server replaces it and drops
    /// cached messages.
    /// </summary>
    private static ConcurrentDictionary<string, BrowserMessageContainer> documentCache;

    public static ConcurrentDictionary<string, BrowserMessageContainer> DocumentCache
    {
        get { return documentCache; }
        private set { documentCache = value; }
    }

    /// <summary>
    /// This dictionary maps the application process to the document process name from the browser extension.
    /// </summary>
    public static Dictionary<string, string> _mapProcessNames = new Dictionary<string, string>
    {
        { "msedge", "microsoft-edge" }
    };

    private int port;

    private WebSocketServer webSocketServer;

    public DocumentSocketServer()
    {
        // Base port; if binding fails, the next two are tried: 49320, 49321, 49322.
        this.port = 49320;
        DocumentCache = new ConcurrentDictionary<string, BrowserMessageContainer>();
        this.StartWebSocketsAndRetreiveDocuments();
        // Ticks every 30 seconds, but the start method returns at once while a server exists, so
        // ticks only retry after all ports failed.
        System.Timers.Timer timer = new System.Timers.Timer();
        timer.AutoReset = true;
        timer.Interval = 30000;
        timer.Elapsed += this.StartWebSocketsAndRetreiveDocuments;
        timer.Start();
    }
    public static DocumentInfo GetDocument(string processName)
    {
        // Map the process name to the one used in the browser extension.
        var mappedProcessName = _mapProcessNames.GetValueOrDefault(processName.ToLower());

        // Names without a mapping are looked up as lowercased, e.g. "Chrome" becomes "chrome",
        // while "msedge" becomes "microsoft-edge".
        if (mappedProcessName == null)
        {
            mappedProcessName = processName.ToLower();
        }

        var browserMessageContainer = DocumentCache.GetValueOrDefault(mappedProcessName);

        // A missing, stale or URL-less message yields null, so no website document is reported.
        if (browserMessageContainer != null && browserMessageContainer.IsValid && browserMessageContainer.BrowserMessage.Url != null)
        {
            var url = UrlHelper.ExtractUrl(browserMessageContainer.BrowserMessage.Url);

            return new DocumentInfo
            {
                DocumentGroupName = url.Host,
                DocumentName = url.ToString(),
                DocumentType = Finkit.ManicTime.Shared.DocumentTracking.DocumentTypes.WebSite,
                Title = browserMessageContainer.BrowserMessage.Title
            };
        }

        return null;
    }

    /// <summary>
    /// Retrieve the private status of a process. If information is not available, false is returned.
    /// </summary>
    /// <param name="processName"></param>
    /// <returns></returns>
    public static bool IsPrivate(string processName)
    {
        bool? isPrivate = null;
        // Same name mapping as GetDocument, with the lowercased name as the fallback key.
        var browserMessageContainer = DocumentCache.GetValueOrDefault(_mapProcessNames.GetValueOrDefault(processName.ToLower(), processName.ToLower()));

        if (browserMessageContainer != null)
        {
            isPrivate = browserMessageContainer.BrowserMessage.IsPrivate;
        }

        // A stale message reports false even if it last said private.
        if (browserMessageContainer != null && browserMessageContainer.IsValid && isPrivate.HasValue)
        {
            return isPrivate.Value;
        }

        return false;
    }

    /// <summary>
    /// Triggered via the event. 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="ea"></param>
    private void StartWebSocketsAndRetreiveDocuments(object? sender, ElapsedEventArgs ea)
    {
        this.StartWebSocketsAndRetreiveDocuments();
    }

    /// <summary>
    /// Called when starting, triggering from the event or when launching. Starts up Web Sockets and handles documents.
    /// </summary>
    private void StartWebSocketsAndRetreiveDocuments()
    {
        // Makes timer ticks a no-op once a server has started.
        if (this.webSocketServer is not null)
        {
            return;
        }

        // Ports are tried in order; the first that starts ends the loop.
        for (var i = 0; i < 3; i++)
        {
            try
            {
                this.webSocketServer = new WebSocketServer("ws://localhost:" + (this.port + i));
                this.webSocketServer.Log.Level = WebSocketSharp.LogLevel.Error;

                // Only Error-level entries reach this output, and each is written to the
                // application log.
                this.webSocketServer.Log.Output = (data, msg) =>
                {
                    ApplicationLog.WriteError(new Exception(data.ToString()));
                };

                // Add a new document extensions to the given URI port /doc.
                this.webSocketServer.AddWebSocketService<DocumentExtension>("/doc");
                ApplicationLog.WriteInfo("Document socket server listening on port " + (this.port + i));
                this.webSocketServer.Start();
                break;
            }
            catch (Exception ex)
            {
                ApplicationLog.WriteError(ex);
                // Cleared so the guard above does not treat a failed server as running, letting
                // the next port or tick retry.
                this.webSocketServer = null;
            }
        }
    }
}
