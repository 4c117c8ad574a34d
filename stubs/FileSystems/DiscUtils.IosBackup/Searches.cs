// Stand-in for DiscUtils.IosBackup.Searches, from an assembly that cannot be had here.
using System;

namespace DiscUtils.IosBackup
{
    public class Searches { }
}
