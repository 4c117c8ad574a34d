// Stand-in for Zaldaro.Engine.ImageFileSupport.IImageFileExtensionManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.ImageFileSupport
{
    public interface IImageFileExtensionManager
    {
        /// <summary>True when the file is a logical image (a container of files, not of a disk) this build can open.</summary>
        bool IsSupportedLogicalImage(string path);
    }
}
