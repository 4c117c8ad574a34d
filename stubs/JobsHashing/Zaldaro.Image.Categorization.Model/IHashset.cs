// Stand-in for Zaldaro.Image.Categorization.Model.IHashset, from an assembly that cannot be had here.
// A hash set of the hash-list database: a named list of file hashes, in a category.
using System;

namespace Zaldaro.Image.Categorization.Model
{
    public interface IHashset
    {
        Guid Id { get; }

        string Name { get; }

        string Category { get; }

        bool Enabled { get; }
    }
}
