/*
 * Declares bit flags for container and backlog kinds, so several values can be combined and tested
 * with bitwise operations.
 */
using System;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    [Flags]
    public enum BacklogItem
    {
        None = 0,
        IosBackup = 1,
        AndroidBackup = 2,
        Tar = 4,
        CpioGz = 8,
        Zip = 0x10,
        Rar = 0x20,
        TarGz = 0x40,
        SevenZip = 0x80,
        GZip = 0x100,
        Cpio = 0x200,
        AppleWarrantReturnBackup = 0x400,
        EC2Instance = 0x800,
        FileSlack = 0x1000,
        UnallocatedSpace = 0x2000,
        LogicalFiles = 0x4000,
        /// <summary>
        /// 1 | 2 gives 3, so AppleWarrantReturnBackup (0x400) is not part of this value.
        /// </summary>
        MobileBackups = IosBackup | AndroidBackup,
        /// <summary>
        /// The eight archive bits combine to 0x3FC, from 0x4 through 0x200.
        /// </summary>
        EmbeddedContainers = Cpio | Rar | TarGz | SevenZip | GZip | Zip | Tar | CpioGz
    }
}
