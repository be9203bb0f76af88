using Finkit.ManicTime.Shared.DocumentTracking;
using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Plugins.Socket;
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Plugins.Socket.Tests;

/// <summary>
/// The host's part: loads the plug-in once with a registry that keeps the instances by their type.
/// </summary>
public class PluginHost : IServiceRegistry
{
    public Dictionary<Type, object> Instances { get; } = new Dictionary<Type, object>();

    public PluginHost()
    {
        // The plug-in registers its services from this constructor. xUnit builds the fixture once
        // for the whole test class.
        new PluginRegistrator(this);
    }

    public void RegisterInstance<T>(T instance)
    {
        Instances[typeof(T)] = instance;
    }
}

/// <summary>
/// The servers are never stopped and share the static cache, so every test that needs them stays in this class.
/// </summary>
public class PluginTests : IClassFixture<PluginHost>
{
    private readonly PluginHost host;

    public PluginTests(PluginHost host)
    {
        this.host = host;
    }

    /// <summary>
    /// Sends the messages as a browser extension does, then waits until the last one, whose process is named, is in the cache.
    /// </summary>
    private static async Task Send(int port, string lastProcessName, params string[] messages)
    {
        using var client = new ClientWebSocket();
        await client.ConnectAsync(new Uri("ws://localhost:" + port + "/doc"), CancellationToken.None);
        await Task.Delay(300);
        foreach (var message in messages)
        {
            await client.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None);
        }

        // Polls at most 50 times, 100 ms apart (about 5 s). Only the last message is awaited, so
        // the earlier ones are assumed to be handled by then.
        for (var i = 0; i < 50 && !DocumentSocketServer.DocumentCache.ContainsKey(lastProcessName); i++)
        {
            await Task.Delay(100);
        }

        Assert.True(DocumentSocketServer.DocumentCache.ContainsKey(lastProcessName));
    }

    private static DocumentInfo GetDocument(IDocumentRetreiver retreiver, string processName)
    {
        return retreiver.GetDocument(new ApplicationInfo { ProcessName = processName });
    }

    [Fact]
    public async Task ReturnsTheDocumentOfABrowserProcess()
    {
        var retreiver = (IDocumentRetreiver)host.Instances[typeof(IDocumentRetreiver)];
        // Process names are sent as "Chrome" and "microsoft-edge" but looked up as "chrome" and
        // "msedge". Firefox's message has no url.
        await Send(49320, "firefox",
            "{\"processName\":\"Chrome\",\"title\":\"Example\",\"url\":\"https://example.com/page?q=1\",\"isPrivate\":true}",
            "{\"processName\":\"microsoft-edge\",\"title\":\"Edge\",\"url\":\"https://www.bing.com/\"}",
            "{\"processName\":\"firefox\",\"title\":\"New tab\"}");

        var chrome = GetDocument(retreiver, "chrome");
        Assert.Equal("example.com", chrome.DocumentGroupName);
        Assert.Equal("https://example.com/page?q=1", chrome.DocumentName);
        Assert.Equal(DocumentTypes.WebSite, chrome.DocumentType);
        Assert.Equal("Example", chrome.Title);
        Assert.Equal("Edge", GetDocument(retreiver, "msedge").Title);
        Assert.Null(GetDocument(retreiver, "firefox"));
        Assert.Null(GetDocument(retreiver, "safari"));
    }

    [Fact]
    public async Task TellsWhetherABrowserIsPrivate()
    {
        // This test uses the fixture's server on 49320 and the cache the other test filled. The
        // last name must be new to the cache, or the wait ends at once.
        await Send(49320, "opera",
            "{\"processName\":\"chrome\",\"title\":\"Example\",\"url\":\"https://example.com/\",\"isPrivate\":true}",
            "{\"processName\":\"microsoft-edge\",\"title\":\"Edge\",\"url\":\"https://www.bing.com/\",\"isPrivate\":true}",
            "{\"processName\":\"opera\",\"title\":\"Example\",\"url\":\"https://example.com/\"}");

        Assert.True(DocumentSocketServer.IsPrivate("Chrome"));
        Assert.True(DocumentSocketServer.IsPrivate("msedge"));
        // Opera's message has no isPrivate, and safari was never sent.
        Assert.False(DocumentSocketServer.IsPrivate("opera"));
        Assert.False(DocumentSocketServer.IsPrivate("safari"));
    }

    [Fact]
    public void ChromeAndEdgeAreActive()
    {
        var provider = (IApplicationStatusProvider)host.Instances[typeof(IApplicationStatusProvider)];

        // No message is sent first. Chrome and Edge are expected to be Active by name in any
        // letter case.
        Assert.Equal(ApplicationStatus.Active, provider.GetApplicationStatus(new ActiveProcess { ProcessName = "Chrome" }, IntPtr.Zero));
        Assert.Equal(ApplicationStatus.Active, provider.GetApplicationStatus(new ActiveProcess { ProcessName = "MSEDGE" }, IntPtr.Zero));
        Assert.Equal(ApplicationStatus.Inactive, provider.GetApplicationStatus(new ActiveProcess { ProcessName = "notepad" }, IntPtr.Zero));
    }

    [Fact]
    public async Task ListensOnTheNextPortWhenTheFirstIsTaken()
    {
        // While the fixture's server holds 49320, this second server is expected to listen on
        // 49321.
        new DocumentSocketServer();

        await Send(49321, "vivaldi", "{\"processName\":\"vivaldi\",\"title\":\"Example\",\"url\":\"https://example.com/\"}");
    }
}
