// Stand-in for DiscUtils.IosBackup.IosBackupFileSystemFactory, from an assembly that cannot be had here.
// Reads the Files table of an iTunes backup's Manifest.db (copied to the working folder, as SQLite needs a file).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace DiscUtils.IosBackup
{
    public class IosBackupFileSystemFactory : IIosBackupFileSystemFactory
    {
        public IIosBackupFileSystem LoadFileSystem(IDirectory backupDirectory, string workingDirectory)
        {
            if (backupDirectory == null)
            {
                throw new ArgumentNullException(nameof(backupDirectory));
            }

            var manifest = backupDirectory.GetChildFile("Manifest.db")
                ?? throw new NotSupportedException("Only backups with a Manifest.db (iOS 10 and later) can be read: " + backupDirectory.Path);
            var folder = string.IsNullOrEmpty(workingDirectory) ? Path.GetTempPath() : workingDirectory;
            Directory.CreateDirectory(folder);
            var copy = Path.Combine(folder, "Manifest-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var source = manifest.Content.GetStream())
                using (var target = File.Create(copy))
                {
                    source.CopyTo(target);
                }

                return new IosBackupFileSystem(backupDirectory, ReadEntries(copy));
            }
            finally
            {
                TryDelete(copy);
            }
        }

        private static List<IosBackupManifestEntry> ReadEntries(string databasePath)
        {
            var entries = new List<IosBackupManifestEntry>();
            var builder = new SQLiteConnectionStringBuilder { DataSource = databasePath, ReadOnly = true, Pooling = false };
            using (var connection = new SQLiteConnection(builder.ConnectionString))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT fileID, domain, relativePath, flags FROM Files";
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var flags = reader.IsDBNull(3) ? 1 : Convert.ToInt32(reader.GetValue(3));
                            entries.Add(new IosBackupManifestEntry(
                                reader.IsDBNull(0) ? null : reader.GetString(0),
                                reader.IsDBNull(1) ? null : reader.GetString(1),
                                reader.IsDBNull(2) ? null : reader.GetString(2),
                                flags == 2));
                        }
                    }
                }
            }

            return entries;
        }

        private static void TryDelete(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
