// Stand-in for Zaldaro.Engine.ImageFileSupport.IImageFileExtensionManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.ImageFileSupport
{
    public interface IImageFileExtensionManager { }
}
