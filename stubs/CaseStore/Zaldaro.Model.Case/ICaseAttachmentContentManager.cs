// Stand-in for Zaldaro.Model.Case.ICaseAttachmentContentManager, from an assembly that cannot be had here.
using System;
using System.IO;

namespace Zaldaro.Model.Case
{
    /// <summary>Records the indexable text of attachments.</summary>
    public interface ICaseAttachmentContentManager : IDisposable
    {
        void AddContent(Guid attachmentId, Stream content, string mimeType);
    }
}
