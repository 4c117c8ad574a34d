// Stand-in for Zaldaro.Artifacts.Api.Engine.IEngineSearchable, from an assembly that cannot be had here.
// A searchable source with its content: a stream, and for carving a buffer read from it.
using System;
using System.IO;

namespace Zaldaro.Artifacts.Api.Engine
{
    public interface IEngineSearchable
    {
        ISearchableSource Source { get; }

        /// <summary>The file behind the source, or null.</summary>
        DiscUtils.IFile File { get; }

        /// <summary>The content stream, or null for a source without content (a path).</summary>
        Stream Stream { get; }

        /// <summary>The carving buffer, or null when the whole stream is searched.</summary>
        byte[] Buffer { get; }

        /// <summary>Offset in the stream of the first accessible byte.</summary>
        long StartOffset { get; }

        /// <summary>Offset in the stream that Buffer[0] holds.</summary>
        long Offset { get; }

        /// <summary>How many bytes from StartOffset may be read.</summary>
        long AccessibleLength { get; }
    }
}
