// Stand-in for Zaldaro.Manager.Attachments.ICaseAttachmentManagerConfiguration, from an assembly that cannot be had here.
using System.Collections.Generic;

namespace Zaldaro.Manager.Attachments
{
    /// <summary>Where attachments go: "AttachmentManager" (db, folder, zip or null) and "CaseFolder".</summary>
    public interface ICaseAttachmentManagerConfiguration
    {
        IDictionary<string, string> Values { get; }
    }
}
