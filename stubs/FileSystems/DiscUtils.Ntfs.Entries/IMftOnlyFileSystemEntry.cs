// Stand-in for DiscUtils.Ntfs.Entries.IMftOnlyFileSystemEntry, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Ntfs.Entries
{
    public interface IMftOnlyFileSystemEntry { }
}
