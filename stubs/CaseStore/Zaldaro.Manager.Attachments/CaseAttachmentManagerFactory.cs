// Stand-in for Zaldaro.Manager.Attachments.CaseAttachmentManagerFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.Attachments
{
    public class CaseAttachmentManagerFactory { }
}
