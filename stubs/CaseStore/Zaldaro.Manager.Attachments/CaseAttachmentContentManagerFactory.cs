// Stand-in for Zaldaro.Manager.Attachments.CaseAttachmentContentManagerFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.Attachments
{
    public class CaseAttachmentContentManagerFactory { }
}
