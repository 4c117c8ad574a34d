/*
 * Detects hits found in free cluster slack on NTFS volumes that fall inside the data of a
 * remembered deleted file. Unlike the FAT version, it walks all of a file's covered cluster ranges
 * in order. It stores only the bytes up to the file's size, so a slack hit beyond the file's end
 * is not treated as a duplicate. Ranges come from hit sources or from stored source attributes on
 * reload, and all tree access is done under one lock.
 */
using DiscUtils.FileSystems;
using DiscUtils.FileSystems.Ntfs;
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
    internal sealed class NtfsUnallocatedDedupingCapability : IEngineDedupingCapability
    {
        private readonly object _rangeTreeLock = new object();
        private readonly IRangeTree<long, long> _rangeTree = new RangeTree.RangeTree<long, long>();
        private readonly HashSet<long> _addedFileIds = new HashSet<long>();

        public void RememberHitIfRequired(IFoundHit foundHit)
        {
            if (foundHit == null)
                return;

            foreach (var source in foundHit.GetSources())
            {
                if (!(source.Source is IEngineSearchableSource engineSearchableSource)
                    || !(engineSearchableSource.File is DiscUtils.IDeletedFile file))
                    continue;

                AddRanges(file);
            }
        }

        /// <summary>
        /// True when any source of the hit is a slack location whose offset lies inside a stored
        /// range.
        /// </summary>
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

        public void ReloadFromExistingSources(IEnumerable<ISource> sources, 
            ILookup<SourceTypeId, ISourceAttribute> sourceAttrLookup, 
            DiscUtils.IFileSystem fileSystem)
        {
            if (!(fileSystem is INtfsFileSystem discUtilsFs))
                return;

            try
            {
                var deletedFiles = discUtilsFs.GetAllDeletedFiles();
            }
            catch (Exception)
            {
                // GetAllDeletedFiles can throw with some ntfs file systems.
            }

            foreach (var src in sources)
            {
                // Sources lacking a UniqueDeletedFileId attribute are skipped. The value must
                // parse as a 64-bit integer naming a deleted file on this volume.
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
            if (!(deletedFile.Size.HasValue &&
                  deletedFile.GetFileSystem() is INtfsFileSystem discUtilsFs))
                return;

            lock (_rangeTreeLock)
            {
                var coveredRanges = deletedFile.CoveredRanges.ToList();
                long totalSoFar = 0;
                // Visits every range but the last, keeping a running byte total. The range where
                // the total reaches the file size is cut short, and that ends the method.
                for (int i = 0; i < coveredRanges.Count - 1; i++)
                {
                    var rangeOffset = discUtilsFs.ClusterToOffset(coveredRanges[i].Offset);
                    var rangeEndOffset = discUtilsFs.ClusterToOffset(coveredRanges[i].Offset + coveredRanges[i].Count);
                    totalSoFar += rangeEndOffset - rangeOffset;
                    if (totalSoFar < deletedFile.Size.Value)
                    {
                        // Ids go into _addedFileIds only once the file is finished, so all of one
                        // file's ranges can be stored in this call.
                        AddToTree(rangeOffset, rangeEndOffset, deletedFile.Id);
                    }
                    else
                    {
                        // Remainder of this range contains slack.
                        var extraAmount = totalSoFar - deletedFile.Size.Value;
                        // For a 5000-byte file whose first range spans 8192 bytes, extraAmount is
                        // 3192, so only that range's first 5000 bytes are stored.
                        AddToTree(rangeOffset, rangeEndOffset - extraAmount, deletedFile.Id);
                        _addedFileIds.Add(deletedFile.Id);
                        return;
                    }
                }

                // firstRange holds the last covered range here, and it gets whatever size remains
                // after the earlier ranges. With 4096-byte clusters, ranges of 2 and 3 clusters
                // and a size of 10000, the loop stores 8192 bytes and the last range stores 1808.
                var firstRange = coveredRanges.LastOrDefault();
                // A file with no covered ranges adds nothing, and its id is not recorded.
                if (firstRange == null) return;
                var firstRangeOffset = discUtilsFs.ClusterToOffset(firstRange.Offset);
                var end = firstRangeOffset + (deletedFile.Size.Value - totalSoFar);
                AddToTree(firstRangeOffset, end, deletedFile.Id);
                _addedFileIds.Add(deletedFile.Id);
            }
        }

        private void AddToTree(long start, long end, long id)
        {
            var endInclusive = end - 1;

            // Skipping known ids keeps a file from being stored twice across calls; spans of one
            // byte or less are not stored.
            if (_addedFileIds.Contains(id) || start >= endInclusive)
                return;
            _rangeTree.Add(start, endInclusive, id);
        }
    }
}
