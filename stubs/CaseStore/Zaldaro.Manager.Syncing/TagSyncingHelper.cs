// Stand-in for Zaldaro.Manager.Syncing.TagSyncingHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.Syncing
{
    public class TagSyncingHelper { }
}
