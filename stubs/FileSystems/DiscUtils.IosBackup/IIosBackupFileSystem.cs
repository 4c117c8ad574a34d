// Stand-in for DiscUtils.IosBackup.IIosBackupFileSystem, from an assembly that cannot be had here.
using System;

namespace DiscUtils.IosBackup
{
    public interface IIosBackupFileSystem { }
}
