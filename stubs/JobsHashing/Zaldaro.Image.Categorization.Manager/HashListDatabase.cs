// Stand-in for Zaldaro.Image.Categorization.Manager.HashListDatabase, from an assembly that cannot be had here.
// The hash-list database file: a SQLite file whose schema version is kept in PRAGMA user_version, and the
// upgrade steps that bring it from any earlier version to CurrentVersion.
//   1: HashSets(Id, Name) and Hashes(HashSetId, Hash)
//   2: HashSets gains Category and Enabled
//   3: HashFiles(Id, Path, Type, Category, Enabled), the hash files of the known-good and tag importers
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Zaldaro.Image.Categorization.Manager
{
    public static class HashListDatabase
    {
        public const string HashIndexName = "IX_Hashes_Hash";

        private static readonly IReadOnlyList<string[]> UpgradeSteps = new[]
        {
            new[]
            {
                "CREATE TABLE IF NOT EXISTS HashSets (Id TEXT NOT NULL PRIMARY KEY, Name TEXT NOT NULL)",
                "CREATE TABLE IF NOT EXISTS Hashes (HashSetId TEXT NOT NULL, Hash TEXT NOT NULL)"
            },
            new[]
            {
                "ALTER TABLE HashSets ADD COLUMN Category TEXT",
                "ALTER TABLE HashSets ADD COLUMN Enabled INTEGER NOT NULL DEFAULT 1"
            },
            new[]
            {
                "CREATE TABLE IF NOT EXISTS HashFiles (Id INTEGER PRIMARY KEY AUTOINCREMENT, Path TEXT NOT NULL, " +
                "Type INTEGER NOT NULL, Category TEXT, Enabled INTEGER NOT NULL DEFAULT 1)"
            }
        };

        /// <summary>The schema version this code writes and reads.</summary>
        public static int CurrentVersion => UpgradeSteps.Count;

        /// <summary>Opens (creating when missing) the database file.</summary>
        public static SQLiteConnection Open(string path)
        {
            var builder = new SQLiteConnectionStringBuilder { DataSource = path };
            var connection = new SQLiteConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        public static int GetVersion(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand("PRAGMA user_version", connection))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>Runs every step above the file's version, each in its own transaction with the version it reaches.</summary>
        public static void Upgrade(SQLiteConnection connection)
        {
            var version = GetVersion(connection);
            for (var step = version; step < UpgradeSteps.Count; step++)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    foreach (var sql in UpgradeSteps[step])
                    {
                        using (var command = new SQLiteCommand(sql, connection, transaction))
                        {
                            command.ExecuteNonQuery();
                        }
                    }

                    // PRAGMA takes no parameters; the value is an integer of ours.
                    using (var command = new SQLiteCommand("PRAGMA user_version = " + (step + 1).ToString(System.Globalization.CultureInfo.InvariantCulture), connection, transaction))
                    {
                        command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            }
        }

        public static bool HasTable(SQLiteConnection connection, string table)
        {
            using (var command = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name", connection))
            {
                command.Parameters.AddWithValue("@name", table);
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        public static bool HasIndex(SQLiteConnection connection, string index)
        {
            using (var command = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'index' AND name = @name", connection))
            {
                command.Parameters.AddWithValue("@name", index);
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>Hashes are stored as lower-case hex without separators.</summary>
        public static string NormalizeHash(string hash)
        {
            return hash?.Trim().Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
