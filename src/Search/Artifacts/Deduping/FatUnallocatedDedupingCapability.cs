/*
 * Detects hits found in free cluster slack on FAT volumes that fall inside the data range of a
 * remembered deleted file. A range is added to a range tree for each deleted file behind a hit's
 * sources, or for each file found from stored source attributes on reload. CheckForDuplicate then
 * asks whether a slack hit's offset lies in any stored range. All access to the tree and the id
 * set is done under one lock.
 */
using DiscUtils.FileSystems;
using DiscUtils.FileSystems.Fat;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Model.Case;
using RangeTree;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Engine.Common.Search.Artifacts.Deduping
{
    internal sealed class FatUnallocatedDedupingCapability : IEngineDedupingCapability
    {
        private readonly object _rangeTreeLock = new object();
        /// <summary>
        /// Maps inclusive byte ranges [start, end] to the id of the deleted file that covered them.
        /// </summary>
        private readonly IRangeTree<long, long> _rangeTree = new RangeTree.RangeTree<long, long>();
        /// <summary>
        /// Ids of files already stored; a file is stored at most once until Clear.
        /// </summary>
        private readonly HashSet<long> _addedFileIds = new HashSet<long>();

        public void RememberHitIfRequired(IFoundHit foundHit)
        {
            if (foundHit == null) return;

            foreach (var source in foundHit.GetSources())
            {
                // Only sources backed by a deleted file contribute ranges; the hit's other sources
                // are ignored.
                if (!(source.Source is IEngineSearchableSource engineSearchableSource) ||
                    !(engineSearchableSource.File is DiscUtils.IDeletedFile file)) continue;

                AddRanges(file);
            }
        }

        public bool CheckForDuplicate(IFoundHit hit)
        {
            return hit != null && hit.GetSources().Any(ShouldDedupe);
        }

        public void Clear()
        {
            lock (_rangeTreeLock)
            {
                _rangeTree.Clear();
                _addedFileIds.Clear();
            }
        }

        public void ReloadFromExistingSources(IEnumerable<ISource> sources, ILookup<SourceTypeId, ISourceAttribute> sourceAttrLookup,
            DiscUtils.IFileSystem fileSystem)
        {
            if (!(fileSystem is IFatFileSystem discUtilsFs))
                return;
            
            try
            {
                var deletedFiles = discUtilsFs.GetAllDeletedFiles();
            }
            catch (Exception)
            {
                // GetAllDeletedFiles can throw with some fat file systems.
            }
            
            foreach (var src in sources)
            {
                // Sources without a UniqueDeletedFileId attribute are skipped. The attribute value
                // must parse as a 64-bit integer naming the deleted file to look up on this
                // volume.
                var sourceAttr = sourceAttrLookup[src.SourceId].FirstOrDefault(x => x.Name == "UniqueDeletedFileId");
                if (sourceAttr != null)
                {
                    var id = Int64.Parse(sourceAttr.Value);
                    var deletedFile = discUtilsFs.GetDeletedFile(id);
                    AddRanges(deletedFile);
                }
            }
        }

        private bool ShouldDedupe(IFragmentLocation fragmentLocation)
        {
            // Only free cluster slack hits with a known offset are candidates; all others are
            // never reported as duplicates.
            if (fragmentLocation.Source.SearchType != SearchType.FreeFileClusterSlack ||
                !fragmentLocation.Offset.HasValue)
                return false;
            
            lock (_rangeTreeLock)
            {
                return _rangeTree.Query(fragmentLocation.Offset.Value).Any();
            }
        }

        private void AddRanges(DiscUtils.IDeletedFile deletedFile)
        {
            // Files with no known size, or not on a FAT file system, add nothing.
            if (!(deletedFile.Size.HasValue &&
                  deletedFile.GetFileSystem() is IFatFileSystem discUtilsFs))
                return;

            lock (_rangeTreeLock)
            {
                var firstRange = deletedFile.CoveredRanges.FirstOrDefault();
                if (firstRange == null) return;
                
                var firstRangeOffset = discUtilsFs.ClusterToOffset(firstRange.Offset);
                // Only the first covered range is used, and its end is capped at the file size.
                // For a first range spanning 12288 bytes and a 5000-byte file, it is stored
                // inclusively as start to start+4999.
                var lastRangeOffset = discUtilsFs.ClusterToOffset(firstRange.Offset + firstRange.Count);
                var start = firstRangeOffset;
                var end = firstRangeOffset + Math.Min(deletedFile.Size ?? discUtilsFs.ClusterSize,lastRangeOffset - firstRangeOffset);
                AddToTree(start, end, deletedFile.Id);
                _addedFileIds.Add(deletedFile.Id);
            }
        }

        private void AddToTree(long start, long end, long id)
        {
            var endInclusive = end - 1;

            // A file already stored is not added again. A span of one byte or less (end - start <=
            // 1) is not stored.
            if (_addedFileIds.Contains(id) || start >= endInclusive)
                return;

            _rangeTree.Add(start, endInclusive, id);
        }
    }
}
