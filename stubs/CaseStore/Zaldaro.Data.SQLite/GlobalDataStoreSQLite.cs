// Stand-in for Zaldaro.Data.SQLite.GlobalDataStoreSQLite, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Data.SQLite
{
    public class GlobalDataStoreSQLite { }
}
