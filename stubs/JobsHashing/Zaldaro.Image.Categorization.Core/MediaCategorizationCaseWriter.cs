// Stand-in for Zaldaro.Image.Categorization.Core.MediaCategorizationCaseWriter, from an assembly that cannot be had here.
// Files a hit under the media categories of the hash sets its media matched: the categories go into the hit's media
// category in the case store, and the writer keeps what it filed (hit, hashes, categories) in Categorizations.
using System;
using Zaldaro.Manager;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Image.Categorization.Attachments;
using Zaldaro.Image.Categorization.Hits.New.HashProviders;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Image.Classification;
using Zaldaro.Utilities.Batch;

namespace Zaldaro.Image.Categorization.Core
{
    public class MediaCategorizationCaseWriter : IMediaCategorizationCaseWriter
    {
        private readonly IReadOnlyDictionary<Guid, string> _hashSetCategories;
        private readonly ConcurrentQueue<CategorizedHit> _categorizations = new ConcurrentQueue<CategorizedHit>();
        private bool _disposed;

        public MediaCategorizationCaseWriter(
            IDataStore dataStore,
            IMediaCategoryManager mediaCategoryManager,
            IHashListDbManager hashListDbManager,
            IScannedMediaCategoryFactory scannedMediaCategoryFactory,
            IRequestBatcherFactory requestBatcherFactory,
            IReadOnlyDictionary<Guid, string> mediaCategoryHashSetIdMapping,
            TimeSpan writingBatchDelay,
            int writingBatchInputCountThreshold)
        {
            DataStore = dataStore;
            MediaCategoryManager = mediaCategoryManager;
            _hashSetCategories = mediaCategoryHashSetIdMapping ?? new Dictionary<Guid, string>();
        }

        public IDataStore DataStore { get; }

        public IMediaCategoryManager MediaCategoryManager { get; }

        /// <summary>The hits filed so far, in the order they were written.</summary>
        public IReadOnlyList<CategorizedHit> Categorizations => _categorizations.ToList();

        public Task WriteCategorizationToCase(
            ScanArtifactHitTypeId hitId,
            IHitHashProvider hashProvider,
            IMediaCategorization mediaCategorization,
            CancellationToken cancellationToken)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(MediaCategorizationCaseWriter));
            }

            cancellationToken.ThrowIfCancellationRequested();
            var categories = (mediaCategorization?.MatchedHashSets ?? (IReadOnlyList<Model.IHashset>)new Model.IHashset[0])
                .Select(h => _hashSetCategories.TryGetValue(h.Id, out var category) ? category : (h.Category ?? h.Name))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            if (categories.Count > 0 && DataStore is DataStoreSQLite store)
            {
                store.Execute("UPDATE hit SET media_category = @category WHERE hit_id = @hit",
                    ("@category", string.Join(";", categories)), ("@hit", DataStoreSQLite.Text(hitId)));
            }
            _categorizations.Enqueue(new CategorizedHit(hitId, hashProvider?.Hashes.ToList() ?? new List<string>(), categories));
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _disposed = true;
        }

        /// <summary>A hit filed under media categories.</summary>
        public sealed class CategorizedHit
        {
            public CategorizedHit(ScanArtifactHitTypeId hitId, IReadOnlyList<string> hashes, IReadOnlyList<string> categories)
            {
                HitId = hitId;
                Hashes = hashes;
                Categories = categories;
            }

            public ScanArtifactHitTypeId HitId { get; }

            public IReadOnlyList<string> Hashes { get; }

            public IReadOnlyList<string> Categories { get; }
        }
    }
}
