// Stand-in for Zaldaro.Manager.Helpers.EvidenceNumberFactory, from an assembly that cannot be had here.
namespace Zaldaro.Manager.Helpers
{
    /// <summary>Makes evidence numbers (used by tag syncing, which does not run here).</summary>
    public class EvidenceNumberFactory
    {
    }
}
