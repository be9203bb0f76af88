using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using System;

namespace Plugins.Socket;

/// <summary>
/// This class provides application status.
/// </summary>
public class ChromeApplicationStatusProvider : IApplicationStatusProvider
{
    public ApplicationStatus? GetApplicationStatus(ActiveProcess process, IntPtr windowHandle)
    {
        // Only chrome and msedge count as Active, compared case-insensitively; all other processes
        // are Inactive.
        return ((process.ProcessName.ToLower() == "chrome" || process.ProcessName.ToLower() == "msedge") ? ApplicationStatus.Active : ApplicationStatus.Inactive);
    }
}
