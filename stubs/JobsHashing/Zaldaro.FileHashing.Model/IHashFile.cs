// Stand-in for Zaldaro.FileHashing.Model.IHashFile, from an assembly that cannot be had here.
// A hash file imported into the hash-list database.
namespace Zaldaro.FileHashing.Model
{
    public interface IHashFile
    {
        long Id { get; }

        string Path { get; }

        HashFileType Type { get; }

        string Category { get; }

        bool Enabled { get; }
    }
}
