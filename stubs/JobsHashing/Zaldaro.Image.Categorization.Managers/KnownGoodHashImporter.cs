// Stand-in for Zaldaro.Image.Categorization.Managers.KnownGoodHashImporter, from an assembly that cannot be had here.
// The known-good hash files, and the hash lookup that file hashing uses to skip known-good files.
using Zaldaro.Data.Hashing;
using Zaldaro.FileHashing;
using Zaldaro.FileHashing.Model;
using Zaldaro.Logging;

namespace Zaldaro.Image.Categorization.Managers
{
    public class KnownGoodHashImporter : HashFileManager, IHashLookup
    {
        public KnownGoodHashImporter(ILogger logger, HashDbHelper hashDbHelper)
            : base(logger, hashDbHelper, HashFileType.KnownGood)
        {
        }
    }
}
