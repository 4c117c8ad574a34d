// Stand-in for Zaldaro.Io.Encryption.Api.Items.SimpleEncryptedStreamItem, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Items
{
    public class SimpleEncryptedStreamItem { }
}
