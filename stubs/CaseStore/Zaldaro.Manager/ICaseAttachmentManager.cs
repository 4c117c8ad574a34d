// Stand-in for Zaldaro.Manager.ICaseAttachmentManager, from an assembly that cannot be had here.
using System;
using System.IO;

namespace Zaldaro.Manager
{
    /// <summary>Stores hit attachments (in the case database, in a folder of the case, or nowhere).</summary>
    public interface ICaseAttachmentManager : IDisposable
    {
        /// <summary>Stores the content and returns the attachment's id.</summary>
        Guid StoreAttachment(Stream content, string mimeType);

        void CompleteAttachmentWriting();
    }
}
