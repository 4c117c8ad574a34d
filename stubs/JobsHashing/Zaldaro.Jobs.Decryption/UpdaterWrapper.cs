// Stand-in for Zaldaro.Jobs.Decryption.UpdaterWrapper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs.Decryption
{
    public class UpdaterWrapper { }
}
