// Stand-in for DiscUtils.Sources.Attributes.DataStream, from an assembly that cannot be had here.
// A named stream of an entry (an extended attribute, an alternate data stream).
namespace DiscUtils.Sources.Attributes
{
    public class DataStream
    {
        public DataStream(string friendlyName, IContentProvider content)
        {
            FriendlyName = friendlyName;
            Content = content;
        }

        public string FriendlyName { get; }

        public IContentProvider Content { get; }
    }
}
