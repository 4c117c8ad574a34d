// Stand-in for Zaldaro.FileHashing.Model.HashFile, from an assembly that cannot be had here.
namespace Zaldaro.FileHashing.Model
{
    public class HashFile : IHashFile
    {
        public HashFile(long id, string path, HashFileType type, string category, bool enabled)
        {
            Id = id;
            Path = path;
            Type = type;
            Category = category;
            Enabled = enabled;
        }

        public long Id { get; }

        public string Path { get; }

        public HashFileType Type { get; }

        public string Category { get; }

        public bool Enabled { get; }
    }
}
