// Stand-in for Zaldaro.Model.Case.Artifacts.FragmentExtractors.IMediaFragmentsExtractor, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Capabilities.Media;

namespace Zaldaro.Model.Case.Artifacts.FragmentExtractors
{
    /// <summary>Picks the picture and video fragments of a hit.</summary>
    public interface IMediaFragmentsExtractor
    {
        bool IsSchemaSupported(IMediaCapability mediaCapability);

        /// <summary>The media fragments, each with its MIME type.</summary>
        IEnumerable<Tuple<ICategorizedHitFragment, string>> GetFragmentsWithMimeTypes(IMediaCapability mediaCapability, IEnumerable<ICategorizedHitFragment> fragments);
    }
}
