// Stand-in for Zaldaro.Manager.FileSystems.FileSystemDataLocalizer, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.FileSystems
{
    public class FileSystemDataLocalizer { }
}
