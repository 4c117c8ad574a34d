// Stand-in for DiscUtils.DeletedProperties, from an assembly that cannot be had here.
// How a deleted entry was found: orphaned (its parent is gone) or lost (found with no place in the tree).
namespace DiscUtils
{
    public sealed class DeletedProperties
    {
        public DeletedProperties(bool isOrphaned, bool isLost)
        {
            IsOrphaned = isOrphaned;
            IsLost = isLost;
        }

        public bool IsOrphaned { get; }

        public bool IsLost { get; }
    }
}
