// Stand-in for Zaldaro.Manager.NcfRevisions, from an assembly that cannot be had here.
// The schema revisions of the case file (NCF) that a product writes.
namespace Zaldaro.Manager
{
    public static class NcfRevisions
    {
        /// <summary>The revisions this store's schema carries, oldest first.</summary>
        public static readonly int[] Ief3NcfRevisionArray = { 1 };
    }
}
