// Stand-in for DiscUtils.Ntfs.Entries.IMftOnlyFileSystemEntry, from an assembly that cannot be had here.
// An NTFS entry known from its MFT record only.
namespace DiscUtils.Ntfs.Entries
{
    public interface IMftOnlyFileSystemEntry : IFileSystemEntry
    {
    }
}
