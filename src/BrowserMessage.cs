namespace Plugins.Socket;

/// <summary>
/// Represents a browser message sent by a browser extension.
/// </summary>
public class BrowserMessage
{
    private string processName;
    private string title;
    private string url;
    private bool? isPrivate;
    public string ProcessName
    {
        get { return processName; }
        set { processName = value; }
    }
    public string Title
    {
        get { return title; }
        set { title = value; }
    }
    public string Url
    {
        get { return url; }
        set { url = value; }
    }
    /// <summary>
    /// Null when the extension sent no private flag; DocumentSocketServer.IsPrivate then reports
    /// false for this process.
    /// </summary>
    public bool? IsPrivate
    {
        get { return isPrivate; }
        set { isPrivate = value; }
    }
}
