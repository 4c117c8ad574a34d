// Stand-in for Zaldaro.Image.Categorization.Attachments.IMediaCategorizationCaseWriter, from an assembly that cannot be had here.
using System;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Image.Categorization.Hits.New.HashProviders;
using Zaldaro.Image.Classification;

namespace Zaldaro.Image.Categorization.Attachments
{
    public interface IMediaCategorizationCaseWriter : IDisposable
    {
        Task WriteCategorizationToCase(
            ScanArtifactHitTypeId hitId,
            IHitHashProvider hashProvider,
            IMediaCategorization mediaCategorization,
            CancellationToken cancellationToken);
    }
}
