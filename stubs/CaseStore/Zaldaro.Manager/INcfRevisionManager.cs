// Stand-in for Zaldaro.Manager.INcfRevisionManager, from an assembly that cannot be had here.
namespace Zaldaro.Manager
{
    /// <summary>The schema revisions of the case file a product writes.</summary>
    public interface INcfRevisionManager
    {
        int CurrentRevision { get; }
    }
}
