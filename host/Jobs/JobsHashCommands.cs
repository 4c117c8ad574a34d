using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zaldaro.Engine.Common.Hashing;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Image.Categorization.Managers;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Host.Jobs
{
    public sealed partial class JobsCommands
    {
        private void AddHashCommands(IDictionary<string, Command> table)
        {
            table["hashdb-upgrade"] = new Command("<hash-list database file>", 1, HashDbUpgrade);
        }

        /// <summary>
        /// Finds the hash-list database through the opener (the helper's path first), opens it, migrates it to the
        /// current version with a backup beside it, then opens it again and prints its version and hash sets.
        /// </summary>
        private int HashDbUpgrade(string[] args, TextWriter output)
        {
            var logger = new WriterLogger(output);
            var opener = new HashListDbManagerOpener();
            var hashDbHelper = new HashDbHelper(args[0], new HashDatabaseLocationManager());
            // Stops before anything is opened when the helper cannot connect at its database path.
            if (!hashDbHelper.TryConnect(false))
            {
                output.WriteLine("error: no hash-list database at " + hashDbHelper.DatabasePath);
                return 1;
            }

            // With both leading arguments null, the path comes from the helper.
            var path = opener.GetHashListDbPath(null, null, hashDbHelper);
            // Else turns a failed open into null, which is reported rather than thrown.
            var manager = opener.OpenHashListDbManager(path).Else(null);
            if (manager == null)
            {
                output.WriteLine("error: no hash-list database path");
                return 1;
            }

            // The backup is expected beside the database under this fixed name. It is checked
            // after a failure and again after the reopen, to show whether the migration left it.
            var backupPath = Path.Combine(Path.GetDirectoryName(manager.Configuration.Databasepath), "HashListBackup.db");
            // The cast to the concrete manager exposes the stored version. It throws if the opener
            // returns another implementation.
            output.WriteLine($"{manager.Configuration.Databasepath}: version {((HashListDbManager)manager).DatabaseVersion} of {manager.CurrentVersion}, needs upgrade {manager.DoesDatabaseNeedUpgrade()}");
            var migrator = new HashDatabaseMigrator(new KnownGoodHashImporter(logger, hashDbHelper), manager, hashDbHelper, logger);
            try
            {
                migrator.Migrate().Wait();
            }
            catch (AggregateException ex)
            {
                // Wait wraps the migration's failure, so its own exception is the inner one. That
                // exception's inner message may be null.
                var error = ex.InnerException;
                output.WriteLine($"error: {error.GetType().Name}: {error.Message}: {error.InnerException?.Message}");
                output.WriteLine(HashDatabaseMigrator.GetErrorMessage(error, Path.GetTempPath(), "HashListMigration.log", "support"));
                output.WriteLine($"database {(File.Exists(manager.Configuration.Databasepath) ? "present" : "missing")}; backup {(File.Exists(backupPath) ? "present" : "missing")}");
                return 1;
            }
            finally
            {
                // Runs on success and on failure, so the manager and helper are released before
                // the database is opened a second time.
                manager.Dispose();
                hashDbHelper.Dispose();
            }

            // Opens a separate manager through the same path, to report what the migration left
            // behind.
            using (var reopened = (HashListDbManager)opener.OpenHashListDbManager(path).Else(null))
            {
                var hashSets = reopened.GetHashSets();
                output.WriteLine($"opened: version {reopened.DatabaseVersion}, needs upgrade {reopened.DoesDatabaseNeedUpgrade()}, backup {(File.Exists(backupPath) ? "present" : "removed")}, {hashSets.Count} hash set(s)");
                foreach (var hashSet in hashSets)
                {
                    output.WriteLine($"  {hashSet.Id} {hashSet.Name}: category {hashSet.Category ?? "none"}, enabled {hashSet.Enabled}, {reopened.GetHashes(hashSet.Id).Count} hash(es)");
                }
            }
            return 0;
        }
    }
}
