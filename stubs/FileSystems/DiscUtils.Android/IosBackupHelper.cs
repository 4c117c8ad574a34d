// Stand-in for DiscUtils.Android.IosBackupHelper, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Android
{
    public static class IosBackupHelper { }
}
