// Stand-in for the ManicTime host's assemblies, which no registry serves: only the members that src/ calls.
using System;

namespace ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

public interface IDocumentRetreiver
{
    DocumentInfo GetDocument(ApplicationInfo application);
}

public class DocumentInfo
{
    public string DocumentGroupName { get; set; }
    public string DocumentName { get; set; }
    public string DocumentType { get; set; }
    public string Title { get; set; }
}

public class ApplicationInfo
{
    public string ProcessName { get; set; }
}

public interface IApplicationStatusProvider
{
    ApplicationStatus? GetApplicationStatus(ActiveProcess process, IntPtr windowHandle);
}

public enum ApplicationStatus
{
    Active,
    Inactive
}

public class ActiveProcess
{
    public string ProcessName { get; set; }
}
