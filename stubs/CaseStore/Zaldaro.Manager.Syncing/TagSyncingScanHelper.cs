// Stand-in for Zaldaro.Manager.Syncing.TagSyncingScanHelper, from an assembly that cannot be had here.
namespace Zaldaro.Manager.Syncing
{
    /// <summary>The per-scan part of tag syncing (which does not run here).</summary>
    public class TagSyncingScanHelper
    {
    }
}
