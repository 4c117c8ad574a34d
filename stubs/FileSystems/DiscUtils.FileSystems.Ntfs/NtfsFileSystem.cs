// Stand-in for DiscUtils.FileSystems.Ntfs.NtfsFileSystem, from an assembly that cannot be had here.
// An NTFS volume read by the public DiscUtils NTFS package. Deleted entries are not recovered here: the package
// has no reader for them, so the list of deleted files is empty.
extern alias LtrDiscUtils;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LtrNtfs = LtrDiscUtils::DiscUtils.Ntfs.NtfsFileSystem;

namespace DiscUtils.FileSystems.Ntfs
{
    public class NtfsFileSystem : DiscFileSystemAdapter, INtfsFileSystem
    {
        public NtfsFileSystem(object ntfsFileSystem, Stream ownedStream = null)
            : base(ntfsFileSystem as LtrNtfs ?? throw new ArgumentException("Not an NTFS file system.", nameof(ntfsFileSystem)), ownedStream)
        {
        }

        /// <summary>Opens the NTFS file system on a stream of its volume.</summary>
        public static NtfsFileSystem Open(Stream volume, bool ownsStream)
        {
            return new NtfsFileSystem(new LtrNtfs(volume), ownsStream ? volume : null);
        }

        /// <summary>True when the stream holds an NTFS boot sector.</summary>
        public static bool Detect(Stream volume)
        {
            return LtrNtfs.Detect(volume);
        }

        public override long ClusterSize
        {
            get
            {
                lock (Gate)
                {
                    return ((LtrNtfs)Inner).ClusterSize;
                }
            }
        }

        public long ClusterToOffset(long cluster) => cluster * ClusterSize;

        public override long GetClusterByteOffset(long cluster) => ClusterToOffset(cluster);

        public IEnumerable<IDeletedFile> GetAllDeletedFiles()
        {
            return Enumerable.Empty<IDeletedFile>();
        }

        public IDeletedFile GetDeletedFile(long id)
        {
            throw new NotSupportedException("Deleted NTFS entries are not recovered by this file system (id " + id + ").");
        }
    }
}
