using Newtonsoft.Json;
using System;

namespace Plugins.Socket;

/// <summary>
/// Represents a container for a browser message with an added timestamp. Browser messages are sent very frequently and thus the container must be validated before the message is used.
/// </summary>
public class BrowserMessageContainer
{
    private DateTime createdAt;
    private BrowserMessage browserMessage;

    public BrowserMessage BrowserMessage
    {
        get { return browserMessage; }
        set { browserMessage = value; }
    }

    public bool IsValid
    {
        // A message is usable for five minutes: one stored 4 minutes ago is valid, one stored 5
        // minutes ago is not.
        get { return DateTime.Now - this.createdAt < TimeSpan.FromMinutes(5); }
    }

    public BrowserMessageContainer(BrowserMessage browserMessage)
    {
        this.BrowserMessage = browserMessage;
        // Each received message gets a new container, so every update restarts the five-minute
        // window.
        this.createdAt = DateTime.Now;
    }
}
