/*
 * Case artifact writer that keeps nothing: flushes, setup calls, hit writes and disposal all
 * return at once, so a search can run while its hits are dropped. The one member that produces
 * something is CreateKeywordSearchTerm, which builds a real term through KeywordSearchTermFactory.
 * The ArtifactHits property gives the default value, and HitWritten is never raised by this class.
 */
namespace Zaldaro.Engine.Common.Search.Profiling
{
    using System;
    using System.Collections.Generic;
    using Zaldaro.Artifacts.Api;
    using Zaldaro.Axiom.Model.Case.Api.Sources;
    using Zaldaro.Engine.Common.Case;
    using Zaldaro.Engine.Common.Search.Artifacts;
    using Zaldaro.Application.Ief.Api.Search;
    using Zaldaro.Engine.ArtifactProcessing;
    using Zaldaro.Model.Case.Keywords;

    using DiscUtils;


    public sealed class NullCaseArtifactWriter : ICaseArtifactWriter
    {
        /// <summary>
        /// Declared to satisfy the interface; no member of this class raises it, so subscribers are
        /// never called.
        /// </summary>
        public event EventHandler<int> HitWritten;

        public IArtifactHits ArtifactHits
        {
            get
            {
                // Default of an interface type is null, so callers reading hits from this writer
                // get null.
                return default;
            }
        }

        public void CompleteAttachmentWriting()
        {
            return;
        }


        public void ReloadHitHashes(ISource initialSource, IFileSystem fileSystem)
        {
            return;
        }

        public void UpdateSearchInformation(ISearchInformation searchInfo)
        {
            return;
        }

        public void Flush()
        {
            return;
        }


        public void OnSearchDefinitionChanged()
        {
            return;
        }

        /// <inheritdoc />
        public void FlushHitCollection(bool keepMissingSources)
        {
            return;
        }

        /// <inheritdoc />
        public IKeywordSearchTerm CreateKeywordSearchTerm(KeywordSearchAlertTermType termType, string term, string list, IReadOnlyCollection<EncodingType> encodings)
        {
            // Builds a real term so keyword setup still works. The encodings argument is ignored,
            // and the factory takes term, type and list in a different order from this method's
            // parameters.
            return new KeywordSearchTermFactory().Create(term, termType, list);
        }

        /// <summary>
        /// The hit is dropped without raising HitWritten.
        /// </summary>
        public void WriteHit(IArtifact artifact, IWriteHitEventArgs writeHitEventArgs)
        {
        }

        public void Dispose()
        {
            return;
        }

        public void UpdateCaseSummary(ICaseSummary caseSummary)
        {
            return;
        }

        public void SetupPrivilegedContentExclusion(PrivilegedContentFilter filter)
        {
            return;
        }

        public void SetupPrivilegedContentTagging(PrivilegedContentFilter filter)
        {
            return;
        }

        public void ProcessHitQueue()
        {
            return;
        }
    }
}
