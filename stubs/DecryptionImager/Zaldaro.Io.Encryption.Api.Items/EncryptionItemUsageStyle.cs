// Stand-in for Zaldaro.Io.Encryption.Api.Items.EncryptionItemUsageStyle, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Items
{
    /// <summary>
    /// What kind of item an encryption type applies to.
    /// </summary>
    [Flags]
    public enum EncryptionItemUsageStyle
    {
        None = 0,
        PhysicalDevice = 1,
        LogicalVolume = 2,
        File = 4
    }
}
