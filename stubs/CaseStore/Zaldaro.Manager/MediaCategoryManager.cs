// Part of the case-store stand-in (Zaldaro.Manager): the media category manager; holds no categories of its own here.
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
