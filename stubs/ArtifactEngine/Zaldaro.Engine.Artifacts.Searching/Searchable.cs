// Stand-in for Zaldaro.Engine.Artifacts.Searching.Searchable, from an assembly that cannot be had here.
// A searchable source with its content stream and, for carving, a buffer.
using System;
using System.IO;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Matching.Api;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public class Searchable : IEngineSearchable
    {
        /// <summary>A searchable without content: hunters see only the source (a path, a memory image).</summary>
        public Searchable(ISearchableSource source)
            : this(source, null, null, 0, 0, 0, null)
        {
        }

        public Searchable(ISearchableSource source, Stream stream, byte[] buffer, long startOffset, long offset, long accessibleLength, IPatternEngineBuilderFactory patternEngineBuilderFactory)
        {
            if (startOffset < 0 || offset < 0 || accessibleLength < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), "Offsets and lengths of a searchable cannot be negative.");
            }

            Source = source ?? throw new ArgumentNullException(nameof(source));
            Stream = stream;
            Buffer = buffer;
            StartOffset = startOffset;
            Offset = offset;
            AccessibleLength = accessibleLength;
            PatternEngineBuilderFactory = patternEngineBuilderFactory;
        }

        public ISearchableSource Source { get; }

        public DiscUtils.IFile File => (Source as SearchableSource)?.File;

        public Stream Stream { get; }

        public byte[] Buffer { get; }

        public long StartOffset { get; }

        public long Offset { get; }

        public long AccessibleLength { get; }

        public IPatternEngineBuilderFactory PatternEngineBuilderFactory { get; }
    }
}
