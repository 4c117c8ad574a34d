// Stand-in for Zaldaro.Axiom.Platform.Api.Platform, from an assembly that cannot be had here.
// The platform of a source or an artifact: one bit per platform, and masks that group them. Some names are aliases
// of one value: iOS/IosBackup/IOSBackup/IOS_BACKUP (an iOS backup, as the backups' locations carry it),
// Ios/AppleFileSystem and Android/AndroidFileSystem (the flags the UFD loaders take, on the file-system platforms a
// dump is matched against), AnyMobile/AllMobile. iOS and Ios differ in case only, so a name is parsed by its exact case.
using System;

namespace Zaldaro.Axiom.Platform.Api
{
    [Flags]
    public enum Platform
    {
        None = 0,

        // Computers
        Unknown = 1 << 0,
        Windows = 1 << 1,
        MAC = 1 << 2,
        Linux = 1 << 3,
        DirectFileWindows = 1 << 4,
        WindowsZaldaroIef = 1 << 5,
        MacIef = 1 << 6,
        LinuxZaldaroIef = 1 << 7,
        LiveSystem = 1 << 8,
        zOSImage = 1 << 9,

        // Mobile devices, their backups and their file-system images
        IosBackup = 1 << 11,
        IOSBackup = IosBackup,
        IOS_BACKUP = IosBackup,
        iOS = IosBackup,
        Ios = 1 << 12,
        AppleFileSystem = Ios,
        AndroidPhone = 1 << 13,
        AndroidBackup = 1 << 14,
        AndroidFileSystem = 1 << 15,
        Android = AndroidFileSystem,
        AndroidLogicalImage = 1 << 16,
        WindowsPhone = 1 << 17,
        WindowsPhoneSource = 1 << 18,
        WindowsMobileFileSystem = 1 << 19,
        BlackBerry = 1 << 20,
        Bada = 1 << 21,

        // Other sources
        UFD = 1 << 22,
        CloudBackup = 1 << 23,
        Mem2Json = 1 << 24,

        // Masks
        IosMask = iOS | IosBackup | AppleFileSystem,

        /// <summary>The mobile file-system images (the platforms a mobile image's volumes are matched against).</summary>
        Mobile = AndroidFileSystem | AndroidLogicalImage | AppleFileSystem | WindowsMobileFileSystem,

        AllMobile = Mobile | iOS | IosBackup | AndroidPhone | AndroidBackup | WindowsPhone | WindowsPhoneSource | BlackBerry | Bada,
        AnyMobile = AllMobile,

        AnyComputer = Windows | MAC | Linux | DirectFileWindows | WindowsZaldaroIef | MacIef | LinuxZaldaroIef | LiveSystem | zOSImage,

        AnyNotEncryptedSourceWindows = Windows | DirectFileWindows | WindowsZaldaroIef | LiveSystem,

        /// <summary>The platforms of computer images.</summary>
        IMAGES_ALL = Unknown | Windows | MAC | Linux | WindowsZaldaroIef | MacIef | LinuxZaldaroIef | zOSImage,

        ALL = (1 << 25) - 1
    }
}
