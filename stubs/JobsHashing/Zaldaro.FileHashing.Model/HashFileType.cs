// Stand-in for Zaldaro.FileHashing.Model.HashFileType, from an assembly that cannot be had here.
// The kind of a hash file imported into the hash-list database.
namespace Zaldaro.FileHashing.Model
{
    public enum HashFileType
    {
        /// <summary>Hashes of known-good files, to be skipped.</summary>
        KnownGood = 0,

        /// <summary>Hashes whose matching files are tagged with the file's category.</summary>
        TagFile = 1
    }
}
