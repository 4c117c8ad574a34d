// Stand-in for Zaldaro.Model.Case.Artifacts.FragmentExtractors.IThumbnailGeneratorCaseWriter, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Hits;

namespace Zaldaro.Model.Case.Artifacts.FragmentExtractors
{
    public interface IThumbnailGeneratorCaseWriter : IDisposable
    {
        Task WriteThumbnailAttachmentToCase(IArtifactMetadata artifact, IScanArtifactHit storedHit, IEnumerable<ICategorizedHitFragment> hitFragments, CancellationToken cancellationToken);
    }
}
