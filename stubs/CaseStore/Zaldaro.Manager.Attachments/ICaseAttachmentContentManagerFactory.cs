// Stand-in for Zaldaro.Manager.Attachments.ICaseAttachmentContentManagerFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.Attachments
{
    public interface ICaseAttachmentContentManagerFactory { }
}
