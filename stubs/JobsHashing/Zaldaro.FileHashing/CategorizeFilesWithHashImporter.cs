// Stand-in for Zaldaro.FileHashing.CategorizeFilesWithHashImporter, from an assembly that cannot be had here.
// The tag hash files: files whose hashes match are tagged with the hash file's category.
using Zaldaro.FileHashing.Model;
using Zaldaro.Logging;

namespace Zaldaro.FileHashing
{
    public class CategorizeFilesWithHashImporter : HashFileManager
    {
        public CategorizeFilesWithHashImporter(ILogger logger, IHashDbHelper hashDbHelper)
            : base(logger, hashDbHelper, HashFileType.TagFile)
        {
        }
    }
}
