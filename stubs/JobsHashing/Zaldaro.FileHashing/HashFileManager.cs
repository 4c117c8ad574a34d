// Stand-in for Zaldaro.FileHashing.HashFileManager, from an assembly that cannot be had here.
// Base of the hash file managers: reads and writes the HashFiles table and the hash index of the hash-list
// database through an IHashDbHelper. Without an open database it answers empty.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Zaldaro.FileHashing.Model;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Logging;

namespace Zaldaro.FileHashing
{
    public abstract class HashFileManager : IHashFileManager
    {
        private static readonly object Lock = new object();

        protected HashFileManager(ILogger logger, IHashDbHelper hashDbHelper, HashFileType type)
        {
            Logger = logger;
            HashDbHelper = hashDbHelper;
            Type = type;
        }

        public HashFileType Type { get; }

        protected ILogger Logger { get; }

        protected IHashDbHelper HashDbHelper { get; }

        protected SQLiteConnection Connection => HashDbHelper?.Connection;

        public bool HasIndexes
        {
            get
            {
                var connection = Connection;
                if (connection == null)
                {
                    return false;
                }

                lock (Lock)
                {
                    return HashListDatabase.HasIndex(connection, HashListDatabase.HashIndexName);
                }
            }
        }

        public void AddIndexes()
        {
            Execute("CREATE INDEX IF NOT EXISTS " + HashListDatabase.HashIndexName + " ON Hashes (Hash)");
        }

        public void RemoveIndexes()
        {
            Execute("DROP INDEX IF EXISTS " + HashListDatabase.HashIndexName);
        }

        public IEnumerable<string> GetCategories()
        {
            return GetFilesForType()
                .Where(f => f.Enabled && f.Category != null)
                .Select(f => f.Category)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        public IEnumerable<IHashFile> GetFilesForType()
        {
            var files = new List<IHashFile>();
            var connection = Connection;
            if (connection == null)
            {
                return files;
            }

            lock (Lock)
            {
                if (!HashListDatabase.HasTable(connection, "HashFiles"))
                {
                    return files;
                }

                using (var command = new SQLiteCommand("SELECT Id, Path, Type, Category, Enabled FROM HashFiles WHERE Type = @type ORDER BY Id", connection))
                {
                    command.Parameters.AddWithValue("@type", (int)Type);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            files.Add(new HashFile(
                                reader.GetInt64(0),
                                reader.GetString(1),
                                (HashFileType)Convert.ToInt32(reader.GetValue(2)),
                                reader.IsDBNull(3) ? null : reader.GetString(3),
                                Convert.ToInt64(reader.GetValue(4)) != 0));
                        }
                    }
                }
            }

            return files;
        }

        /// <summary>Records a hash file of this manager's type; returns its id.</summary>
        public long AddFile(string path, string category, bool enabled)
        {
            var connection = Connection ?? throw new InvalidOperationException("The hash-list database is not open.");
            lock (Lock)
            {
                using (var command = new SQLiteCommand(
                    "INSERT INTO HashFiles (Path, Type, Category, Enabled) VALUES (@path, @type, @category, @enabled); SELECT last_insert_rowid();", connection))
                {
                    command.Parameters.AddWithValue("@path", path ?? throw new ArgumentNullException(nameof(path)));
                    command.Parameters.AddWithValue("@type", (int)Type);
                    command.Parameters.AddWithValue("@category", (object)category ?? DBNull.Value);
                    command.Parameters.AddWithValue("@enabled", enabled ? 1 : 0);
                    return Convert.ToInt64(command.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Imports a hash file: one hash per line (the first comma-, tab- or space-separated field; lines that are not
        /// hex are skipped). Returns the id of the recorded file.
        /// </summary>
        public long ImportFile(string path, string category, bool enabled)
        {
            var hashes = File.ReadLines(path)
                .Select(line => line.Split(new[] { ',', '\t', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault())
                .Select(HashListDatabase.NormalizeHash)
                .Where(IsHex)
                .Distinct(StringComparer.Ordinal)
                .ToList();
            var id = AddFile(path, category, enabled);
            var connection = Connection;
            lock (Lock)
            {
                using (var transaction = connection.BeginTransaction())
                using (var command = new SQLiteCommand("INSERT INTO Hashes (HashSetId, Hash) VALUES (@set, @hash)", connection, transaction))
                {
                    command.Parameters.AddWithValue("@set", FileKey(id));
                    var hashParameter = command.Parameters.AddWithValue("@hash", string.Empty);
                    foreach (var hash in hashes)
                    {
                        hashParameter.Value = hash;
                        command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            }

            return id;
        }

        /// <summary>The categories of the enabled hash files of this type that hold <paramref name="hash"/>.</summary>
        public IReadOnlyList<string> FindCategories(string hash)
        {
            var categories = new List<string>();
            var connection = Connection;
            if (connection == null || string.IsNullOrWhiteSpace(hash))
            {
                return categories;
            }

            lock (Lock)
            {
                if (!HashListDatabase.HasTable(connection, "HashFiles"))
                {
                    return categories;
                }

                using (var command = new SQLiteCommand(
                    "SELECT DISTINCT f.Category FROM HashFiles f JOIN Hashes h ON h.HashSetId = 'file:' || f.Id " +
                    "WHERE f.Type = @type AND f.Enabled <> 0 AND h.Hash = @hash", connection))
                {
                    command.Parameters.AddWithValue("@type", (int)Type);
                    command.Parameters.AddWithValue("@hash", HashListDatabase.NormalizeHash(hash));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            categories.Add(reader.IsDBNull(0) ? string.Empty : reader.GetString(0));
                        }
                    }
                }
            }

            return categories;
        }

        /// <summary>Whether an enabled hash file of this type holds <paramref name="hash"/>.</summary>
        public bool Contains(string hash)
        {
            return FindCategories(hash).Count > 0;
        }

        private static string FileKey(long id)
        {
            return "file:" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private static bool IsHex(string value)
        {
            return !string.IsNullOrEmpty(value) && value.Length % 2 == 0 && value.All(c => (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'));
        }

        private void Execute(string sql)
        {
            var connection = Connection ?? throw new InvalidOperationException("The hash-list database is not open.");
            lock (Lock)
            {
                using (var command = new SQLiteCommand(sql, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
