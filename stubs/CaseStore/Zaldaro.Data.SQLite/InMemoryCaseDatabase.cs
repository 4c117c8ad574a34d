// Stand-in for Zaldaro.Data.SQLite.InMemoryCaseDatabase, from an assembly that cannot be had here.
// The one in-memory case database of the process (path ":memory:"): every store on it shares one
// connection and one lock; the database goes away when the last store closes.
using System.Data.SQLite;

namespace Zaldaro.Data.SQLite
{
    internal static class InMemoryCaseDatabase
    {
        public const string Path = ":memory:";

        private static readonly object Gate = new object();
        private static SQLiteConnection _connection;
        private static int _users;

        /// <summary>The lock every user of the shared connection holds while it uses it.</summary>
        public static object Lock { get; } = new object();

        public static SQLiteConnection Acquire()
        {
            lock (Gate)
            {
                if (_connection == null)
                {
                    _connection = new SQLiteConnection("Data Source=:memory:");
                    _connection.Open();
                }
                _users++;
                return _connection;
            }
        }

        public static void Release()
        {
            lock (Gate)
            {
                if (_users == 0)
                {
                    return;
                }
                _users--;
                if (_users == 0)
                {
                    lock (Lock)
                    {
                        _connection.Close();
                        _connection.Dispose();
                        _connection = null;
                    }
                }
            }
        }
    }
}
