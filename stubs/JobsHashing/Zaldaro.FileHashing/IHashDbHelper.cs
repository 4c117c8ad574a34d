// Stand-in for Zaldaro.FileHashing.IHashDbHelper, from an assembly that cannot be had here.
// The connection to the hash-list database that the hash file managers share.
using System;
using System.Data.SQLite;

namespace Zaldaro.FileHashing
{
    public interface IHashDbHelper : IDisposable
    {
        string DatabasePath { get; }

        /// <summary>The open connection, or null when the database could not be opened.</summary>
        SQLiteConnection Connection { get; }
    }
}
