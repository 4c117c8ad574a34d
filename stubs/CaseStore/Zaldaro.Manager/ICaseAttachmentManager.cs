// Stand-in for Zaldaro.Manager.ICaseAttachmentManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface ICaseAttachmentManager { }
}
