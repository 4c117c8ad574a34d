// Stand-in for Zaldaro.Jobs.CaseTextIndex, from an assembly that cannot be had here.
// A word index of a case's text, kept as a SQLite file in the case folder's "Index" folder: each word of each text
// value of the case's databases, with where it was found (database file, table, row, column).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Zaldaro.Jobs
{
    public sealed class CaseTextIndex
    {
        public const string IndexFolderName = "Index";

        private static readonly string[] DatabaseExtensions = { ".mfdb", ".db", ".sqlite" };

        public CaseTextIndex(string casePath, string indexName)
        {
            if (string.IsNullOrEmpty(casePath))
            {
                throw new ArgumentException("A case folder is needed.", nameof(casePath));
            }

            if (string.IsNullOrEmpty(indexName))
            {
                throw new ArgumentException("An index name is needed.", nameof(indexName));
            }

            CasePath = casePath;
            IndexPath = Path.Combine(casePath, IndexFolderName, indexName + ".db");
        }

        public string CasePath { get; }

        public string IndexPath { get; }

        /// <summary>Rebuilds the index from the case's databases; returns the number of (word, place) entries.</summary>
        public long Build(CancellationToken cancellationToken)
        {
            if (!Directory.Exists(CasePath))
            {
                throw new DirectoryNotFoundException("Case folder not found: " + CasePath);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(IndexPath));
            if (File.Exists(IndexPath))
            {
                File.Delete(IndexPath);
            }

            long entries = 0;
            using (var index = Open(IndexPath, false))
            {
                Execute(index, "CREATE TABLE Terms (Term TEXT NOT NULL, Source TEXT NOT NULL, TableName TEXT NOT NULL, RowNumber INTEGER NOT NULL, ColumnName TEXT NOT NULL)");
                var databases = Directory.EnumerateFiles(CasePath)
                    .Where(f => DatabaseExtensions.Contains(Path.GetExtension(f), StringComparer.OrdinalIgnoreCase))
                    .OrderBy(f => f, StringComparer.Ordinal)
                    .ToList();
                using (var transaction = index.BeginTransaction())
                using (var insert = new SQLiteCommand("INSERT INTO Terms (Term, Source, TableName, RowNumber, ColumnName) VALUES (@term, @source, @table, @row, @column)", index, transaction))
                {
                    var term = insert.Parameters.Add("@term", System.Data.DbType.String);
                    var source = insert.Parameters.Add("@source", System.Data.DbType.String);
                    var table = insert.Parameters.Add("@table", System.Data.DbType.String);
                    var row = insert.Parameters.Add("@row", System.Data.DbType.Int64);
                    var column = insert.Parameters.Add("@column", System.Data.DbType.String);
                    foreach (var database in databases)
                    {
                        source.Value = Path.GetFileName(database);
                        using (var connection = Open(database, true))
                        {
                            foreach (var tableName in GetTables(connection))
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                table.Value = tableName;
                                foreach (var (rowNumber, columnName, text) in ReadText(connection, tableName))
                                {
                                    row.Value = rowNumber;
                                    column.Value = columnName;
                                    foreach (var word in Tokenize(text))
                                    {
                                        term.Value = word;
                                        insert.ExecuteNonQuery();
                                        entries++;
                                    }
                                }
                            }
                        }
                    }

                    transaction.Commit();
                }

                Execute(index, "CREATE INDEX IX_Terms_Term ON Terms (Term)");
            }

            return entries;
        }

        /// <summary>Where a word occurs: "source/table/row/column" per place.</summary>
        public IReadOnlyList<string> Find(string word)
        {
            var result = new List<string>();
            var term = Tokenize(word).FirstOrDefault();
            if (term == null || !File.Exists(IndexPath))
            {
                return result;
            }

            using (var index = Open(IndexPath, true))
            using (var command = new SQLiteCommand("SELECT DISTINCT Source, TableName, RowNumber, ColumnName FROM Terms WHERE Term = @term ORDER BY Source, TableName, RowNumber", index))
            {
                command.Parameters.AddWithValue("@term", term);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetString(0) + "/" + reader.GetString(1) + "/" + reader.GetInt64(2) + "/" + reader.GetString(3));
                    }
                }
            }

            return result;
        }

        /// <summary>The words of a text: runs of letters and digits, two characters or more, lower case.</summary>
        public static IEnumerable<string> Tokenize(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                yield break;
            }

            var seen = new HashSet<string>(StringComparer.Ordinal);
            var word = new StringBuilder();
            for (var i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && char.IsLetterOrDigit(text[i]))
                {
                    word.Append(char.ToLowerInvariant(text[i]));
                    continue;
                }

                if (word.Length >= 2 && seen.Add(word.ToString()))
                {
                    yield return word.ToString();
                }

                word.Clear();
            }
        }

        private static SQLiteConnection Open(string path, bool readOnly)
        {
            var builder = new SQLiteConnectionStringBuilder { DataSource = path, ReadOnly = readOnly };
            var connection = new SQLiteConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        private static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = new SQLiteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        private static List<string> GetTables(SQLiteConnection connection)
        {
            var tables = new List<string>();
            using (var command = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' ORDER BY name", connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    tables.Add(reader.GetString(0));
                }
            }

            return tables;
        }

        private static IEnumerable<(long, string, string)> ReadText(SQLiteConnection connection, string table)
        {
            var rows = new List<(long, string, string)>();
            // A table name cannot be a parameter: it is quoted as an identifier.
            var quoted = "\"" + table.Replace("\"", "\"\"") + "\"";
            try
            {
                using (var command = new SQLiteCommand("SELECT rowid AS \"__rowid\", * FROM " + quoted, connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var rowNumber = Convert.ToInt64(reader.GetValue(0));
                        for (var i = 1; i < reader.FieldCount; i++)
                        {
                            if (!reader.IsDBNull(i) && reader.GetValue(i) is string text)
                            {
                                rows.Add((rowNumber, reader.GetName(i), text));
                            }
                        }
                    }
                }
            }
            catch (SQLiteException)
            {
                // Tables without a rowid (and virtual tables this SQLite cannot read) are left out.
            }

            return rows;
        }
    }
}
