// Stand-in for Zaldaro.FileHashing.IHashFileManager, from an assembly that cannot be had here.
// The hash files of one kind in the hash-list database, and the hash index they are looked up through.
using System.Collections.Generic;
using Zaldaro.FileHashing.Model;

namespace Zaldaro.FileHashing
{
    public interface IHashFileManager
    {
        /// <summary>Whether the hash lookup index exists.</summary>
        bool HasIndexes { get; }

        void AddIndexes();

        void RemoveIndexes();

        /// <summary>The categories of the enabled hash files.</summary>
        IEnumerable<string> GetCategories();

        /// <summary>The hash files of this manager's type.</summary>
        IEnumerable<IHashFile> GetFilesForType();
    }
}
