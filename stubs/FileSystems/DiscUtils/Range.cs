// Stand-in for DiscUtils.Range, from an assembly that cannot be had here.
// A run: an offset and a count (clusters or bytes).
namespace DiscUtils
{
    public class Range<TOffset, TCount>
    {
        public Range(TOffset offset, TCount count)
        {
            Offset = offset;
            Count = count;
        }

        public TOffset Offset { get; }

        public TCount Count { get; }

        public override string ToString()
        {
            return "[" + Offset + ":+" + Count + "]";
        }
    }
}
