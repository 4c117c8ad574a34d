// Stand-in for DiscUtils.Android.VssStore, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Android
{
    public sealed class VssStore
    {
        public VssStore(Guid vssId, string name)
        {
            VssId = vssId;
            Name = name;
        }

        public Guid VssId { get; }

        public string Name { get; }
    }
}
