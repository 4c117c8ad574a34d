// Stand-in for DiscUtils.Android.VolumeShadowSnapshots, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Android
{
    public class VolumeShadowSnapshots { }
}
