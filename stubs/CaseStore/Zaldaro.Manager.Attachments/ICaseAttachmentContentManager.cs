// Stand-in for Zaldaro.Manager.Attachments.ICaseAttachmentContentManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.Attachments
{
    public interface ICaseAttachmentContentManager { }
}
