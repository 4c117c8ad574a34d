// Stand-in for Zaldaro.Manager.Helpers.ArtifactFileHitGenerator, from an assembly that cannot be had here.
namespace Zaldaro.Manager.Helpers
{
    /// <summary>Makes file hits for tag syncing (which does not run here).</summary>
    public class ArtifactFileHitGenerator
    {
    }
}
