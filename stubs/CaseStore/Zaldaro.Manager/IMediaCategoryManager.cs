// Stand-in for Zaldaro.Manager.IMediaCategoryManager, from an assembly that cannot be had here.
namespace Zaldaro.Manager
{
    /// <summary>The media categories of the case (used by the media categorization helpers).</summary>
    public interface IMediaCategoryManager
    {
    }
}
