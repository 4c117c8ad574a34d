/*
 * An immutable pair holding the number of parsed hits and the number of carved hits.
 */
namespace Zaldaro.Engine.Common.Search.Artifacts
{
    public struct HitCounts
    {
        public HitCounts(uint parsed, uint carved)
        {
            Parsed = parsed;
            Carved = carved;
        }

        public uint Parsed { get; }

        public uint Carved { get; }
    }
}
