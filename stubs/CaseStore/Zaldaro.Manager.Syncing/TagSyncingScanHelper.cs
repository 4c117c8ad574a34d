// Stand-in for Zaldaro.Manager.Syncing.TagSyncingScanHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.Syncing
{
    public class TagSyncingScanHelper { }
}
