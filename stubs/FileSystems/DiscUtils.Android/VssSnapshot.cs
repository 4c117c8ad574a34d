// Stand-in for DiscUtils.Android.VssSnapshot, from an assembly that cannot be had here.
namespace DiscUtils.Android
{
    public sealed class VssSnapshot
    {
        public VssSnapshot(IContentProvider content)
        {
            Content = content;
        }

        /// <summary>The volume as it was when the snapshot was taken.</summary>
        public IContentProvider Content { get; }
    }
}
