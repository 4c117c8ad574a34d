/*
 * Declares how one IDevice is built from a sequence of file paths.
 */
using System.Collections.Generic;
using Zaldaro.Imager.Devices;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface IFileFolderSearchDefinitionFactoryHelper
    {
        IDevice GetFileFolderDevice(IEnumerable<string> filePaths);
    }
}
