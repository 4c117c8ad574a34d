// Stand-in for DiscUtils.Ntfs.Entries.IDeletedFile, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Ntfs.Entries
{
    public interface IDeletedFile { }
}
