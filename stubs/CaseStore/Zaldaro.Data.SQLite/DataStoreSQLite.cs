// Stand-in for Zaldaro.Data.SQLite.DataStoreSQLite, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Data.SQLite
{
    public class DataStoreSQLite { }
}
