// Stand-in for Zaldaro.Model.Case.ICaseAttachmentContentManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public interface ICaseAttachmentContentManager { }
}
