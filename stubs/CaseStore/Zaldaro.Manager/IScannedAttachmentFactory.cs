// Stand-in for Zaldaro.Manager.IScannedAttachmentFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IScannedAttachmentFactory { }
}
