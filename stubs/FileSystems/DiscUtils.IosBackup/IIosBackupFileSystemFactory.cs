// Stand-in for DiscUtils.IosBackup.IIosBackupFileSystemFactory, from an assembly that cannot be had here.
using System;

namespace DiscUtils.IosBackup
{
    public interface IIosBackupFileSystemFactory { }
}
