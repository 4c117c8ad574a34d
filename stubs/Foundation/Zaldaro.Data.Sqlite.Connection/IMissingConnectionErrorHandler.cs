// Stand-in for Zaldaro.Data.Sqlite.Connection.IMissingConnectionErrorHandler, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Data.Sqlite.Connection
{
    public interface IMissingConnectionErrorHandler { }
}
