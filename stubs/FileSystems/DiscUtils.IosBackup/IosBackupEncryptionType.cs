// Stand-in for DiscUtils.IosBackup.IosBackupEncryptionType, from an assembly that cannot be had here.
using System;

namespace DiscUtils.IosBackup
{
    public enum IosBackupEncryptionType { }
}
