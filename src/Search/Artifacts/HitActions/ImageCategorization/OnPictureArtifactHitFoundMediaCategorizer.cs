/*
 * Categorizes media hits by the hashes of their fragments and writes the result into the case. For
 * each hit, OnHitAsync takes the artifact's first media capability and checks that its schema is
 * supported. It then gets a hash provider factory for the schema, which is cached per schema in a
 * concurrent dictionary. It builds a hash provider from the hit fragments, asks the categorizer
 * for a categorization and passes it to the case writer. Hits without a media capability, with an
 * unsupported schema or with nothing categorizable are skipped, and nothing is written for them.
 */
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Contracts;
using Zaldaro.Image.Categorization.Attachments;
using Zaldaro.Image.Categorization.Hits.New;
using Zaldaro.Image.Categorization.Hits.New.HashProviders;
using Zaldaro.Image.Categorization.Model;
using Zaldaro.Image.Classification;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Artifacts.FragmentExtractors.Media;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.ImageCategorization
{
    public sealed class OnPictureArtifactHitFoundMediaCategorizer : IOnArtifactHitFoundAction, IDisposable
    {
        private readonly IMediaCategorizationCaseWriter _mediaCategorizationCaseWriter;
        private readonly IMediaCategorizer _mediaCategorizer;
        private readonly IHitHashProviderFactoryFactory _hitHashProviderFactoryFactory;

        /// <summary>
        /// Cache of hash provider factories per artifact schema; concurrent because OnHitAsync may
        /// run for several hits at once.
        /// </summary>
        private readonly ConcurrentDictionary<IArtifactSchema, IHitHashProviderFactory>
            _hitHashProviderFactories;

        public OnPictureArtifactHitFoundMediaCategorizer(
            IMediaCategorizationCaseWriter mediaCategorizationCaseWriter,
            IMediaCategorizer mediaCategorizer,
            IHitHashProviderFactoryFactory hitHashProviderFactoryFactory)
        {
            Contract.RequireNotNull(mediaCategorizationCaseWriter, nameof(mediaCategorizationCaseWriter));
            Contract.RequireNotNull(mediaCategorizer, nameof(mediaCategorizer));
            Contract.RequireNotNull(hitHashProviderFactoryFactory, nameof(hitHashProviderFactoryFactory));

            _mediaCategorizationCaseWriter = mediaCategorizationCaseWriter;
            _mediaCategorizer = mediaCategorizer;
            _hitHashProviderFactoryFactory = hitHashProviderFactoryFactory;
            _hitHashProviderFactories = new ConcurrentDictionary<IArtifactSchema, IHitHashProviderFactory>();
        }

        /// <summary>
        /// The early returns run in order: a null capability list or no media capability ends the
        /// call first, then an unsupported schema, then a hash provider that cannot be categorized.
        /// </summary>
        public async Task OnHitAsync(
            IArtifactMetadata artifact,
            IScanArtifactHit storedHit,
            IEnumerable<ICategorizedHitFragment> hitFragments,
            CancellationToken cancellationToken)
        {
            var mediaCapability = artifact.Capabilities?.OfType<IMediaCapability>().FirstOrDefault();
            if (mediaCapability == null || _hitHashProviderFactoryFactory.IsSchemaSupported(mediaCapability) == false)
            {
                return;
            }

            // The factory is looked up by schema, so all hits of one schema share the factory made
            // for the first of them.
            var hitHashProviderFactory = GetHitHashProviderFactory(artifact.Schema, mediaCapability);
            var hashProvider = hitHashProviderFactory.CreateHashProviderForHit(hitFragments, mediaCapability);

            if (_mediaCategorizer.IsCategorizable(hashProvider) == false)
            {
                return;
            }

            // The hit id is passed in its database string form, which serves as the categorizer's
            // key for this request, while the writer below receives the typed id.
            var mediaCategorization =
                      await _mediaCategorizer.GetCategorization(storedHit.HitId.ToDbString(), hashProvider, cancellationToken);

            await _mediaCategorizationCaseWriter.WriteCategorizationToCase(
                storedHit.HitId,
                hashProvider,
                mediaCategorization,
                cancellationToken);
        }

        /// <summary>
        /// Disposes only the case writer; the categorizer and the hash provider factories are not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            _mediaCategorizationCaseWriter.Dispose();
        }

        /// <summary>
        /// GetOrAdd is given a value, not a delegate, so CreateFactoryForSchema runs on every call
        /// even when the schema is already cached; only the first factory stored for a schema is
        /// kept and returned.
        /// </summary>
        private IHitHashProviderFactory GetHitHashProviderFactory(
            IArtifactSchema schema,
            IMediaCapability mediaCapability)
        {
            return _hitHashProviderFactories.GetOrAdd(
                schema,
                _hitHashProviderFactoryFactory.CreateFactoryForSchema(
                    schema,
                    mediaCapability));
        }
    }
}
