// Stand-in for Zaldaro.Manager.MediaCategoryManager, from an assembly that cannot be had here.
// The media category manager; holds no categories of its own here.
using Zaldaro.Data.SQLite;

namespace Zaldaro.Manager
{
    internal sealed class MediaCategoryManager : IMediaCategoryManager
    {
        public MediaCategoryManager(DataStoreSQLite store)
        {
            Store = store;
        }

        public DataStoreSQLite Store { get; }
    }
}
