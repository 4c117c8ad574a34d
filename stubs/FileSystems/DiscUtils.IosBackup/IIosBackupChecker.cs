// Stand-in for DiscUtils.IosBackup.IIosBackupChecker, from an assembly that cannot be had here.
using System;

namespace DiscUtils.IosBackup
{
    public interface IIosBackupChecker { }
}
