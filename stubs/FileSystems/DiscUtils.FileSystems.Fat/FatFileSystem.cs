// Stand-in for DiscUtils.FileSystems.Fat.FatFileSystem, from an assembly that cannot be had here.
// A FAT volume read by the public DiscUtils FAT package. Deleted entries are not recovered here, so the list of
// deleted files is empty.
extern alias LtrDiscUtils;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LtrFat = LtrDiscUtils::DiscUtils.Fat.FatFileSystem;

namespace DiscUtils.FileSystems.Fat
{
    public class FatFileSystem : DiscFileSystemAdapter, IFatFileSystem
    {
        public FatFileSystem(object fatFileSystem, Stream ownedStream = null)
            : base(fatFileSystem as LtrFat ?? throw new ArgumentException("Not a FAT file system.", nameof(fatFileSystem)), ownedStream)
        {
        }

        private LtrFat Fat => (LtrFat)Inner;

        public override long ClusterSize
        {
            get
            {
                lock (Gate)
                {
                    return (long)Fat.SectorsPerCluster * Fat.SectorSize;
                }
            }
        }

        /// <summary>Byte offset of a data cluster (numbered from 2) after the reserved sectors, the FATs and the FAT12/16 root.</summary>
        public long ClusterToOffset(long cluster)
        {
            lock (Gate)
            {
                long sectorSize = Fat.SectorSize;
                long rootDirectorySectors = ((long)Fat.MaxRootDirectoryEntries * 32 + sectorSize - 1) / sectorSize;
                long firstDataSector = Fat.ReservedSectorCount + (long)Fat.FatCount * Fat.FatSize + rootDirectorySectors;
                return (firstDataSector + (cluster - 2) * Fat.SectorsPerCluster) * sectorSize;
            }
        }

        public override long GetClusterByteOffset(long cluster) => ClusterToOffset(cluster);

        public IEnumerable<IDeletedFile> GetAllDeletedFiles()
        {
            return Enumerable.Empty<IDeletedFile>();
        }

        public IDeletedFile GetDeletedFile(long id)
        {
            throw new NotSupportedException("Deleted FAT entries are not recovered by this file system (id " + id + ").");
        }
    }
}
