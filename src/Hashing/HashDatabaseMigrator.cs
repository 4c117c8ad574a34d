using System;
using System.Text;
using System.Threading.Tasks;
using Zaldaro.Contracts;
using Zaldaro.FileHashing;
using Zaldaro.Image.Categorization.Manager;
using Zaldaro.Localization;
using Zaldaro.Logging;
using Zaldaro.Utilities.Helpers;
using System.IO;

namespace Zaldaro.Engine.Common.Hashing
{
    /// <summary>
    /// Lightweight class that migrates a <see cref="IHashListDbManager"/> to the current version.
    /// </summary>
    public sealed class HashDatabaseMigrator
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="knownGoodHashImporter"></param>
        /// <param name="hashDbManager"></param>
        /// <param name="hashDbHelper"></param>
        /// <param name="logger"></param>
        public HashDatabaseMigrator(
            IHashFileManager knownGoodHashImporter,
            IHashListDbManager hashDbManager,
            IHashDbHelper hashDbHelper,
            ILogger logger)
        {
            Contract.RequireNotNull(knownGoodHashImporter, nameof(knownGoodHashImporter));
            Contract.RequireNotNull(hashDbManager, nameof(hashDbManager));
            Contract.RequireNotNull(hashDbHelper, nameof(hashDbHelper));
            Contract.RequireNotNull(logger, nameof(logger));

            _knownGoodHashImporter = knownGoodHashImporter;
            _hashDbManager = hashDbManager;
            _hashDbHelper = hashDbHelper;
            _logger = logger;
        }

        /// <summary>
        /// Convert an exception to a user-presentable message.
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="crashLogDirectory"></param>
        /// <param name="crashLogFilename"></param>
        /// <param name="supportEmail"></param>
        /// <returns></returns>
        public static string GetErrorMessage(Exception exception, string crashLogDirectory, string crashLogFilename, string supportEmail)
        {
            var message = new StringBuilder();
            // The restore-failed wording is used only when the exception carries a backup path,
            // which only the three-argument constructor sets. Every other exception gets the
            // generic message.
            if (exception is HashListMigrationFailedException migrationException && migrationException.BackupPath != null)
            {
                message.Append(string.Format(EngineStrings.HashlistDatabaseMigrationFailure_MigrationAndRestoredFailed, migrationException.BackupPath));
            }
            else
            {
                message.Append(EngineStrings.HashlistDatabaseMigrationFailure_MigrationFailed);
            }

            message.Append(Environment.NewLine).Append(Environment.NewLine).Append(
                string.Format(EngineStrings.HashlistDatabaseMigrationFailure_SupportMessage, crashLogDirectory, crashLogFilename, supportEmail));

            return message.ToString();
        }

        /// <summary>
        /// Migrate the database to <see cref="IHashListDbManager.CurrentVersion"/>.
        /// </summary>
        /// <returns>
        /// A task that completes when the migration has finished.
        /// </returns>
        public Task Migrate()
        {
            //if the database doesn't need an upgrade then exit
            if (!_hashDbManager.DoesDatabaseNeedUpgrade()) return Task.CompletedTask;

            //roll up our sleeves and start this puppy
            var tempDbName = "HashListBackup.db";

            //start by getting the hashlist database path
            string dbPath = _hashDbManager.Configuration.Databasepath;

            //get the directory from the dbpath
            string dbDir = dbPath.GetDirectoryFromPath();

            //get the temp database file path
            string tempDbPath = dbDir.CombinePaths(tempDbName);

            //backup the hashlist database file in a task
            var backedUp = false;
            var backupTask = Task.Run(() =>
            {
                // Any earlier backup is deleted first because File.Copy without overwrite throws
                // when the target exists. File.Delete does nothing if the file is missing.
                File.Delete(tempDbPath);
                File.Copy(dbPath, tempDbPath);
                backedUp = true;
                _logger.Debug("Created temporary copy of HashList db - " + tempDbName);

                //if the hashlist db doesn't have indexes we need to spit them out manually before we upgrade
                if (!_knownGoodHashImporter.HasIndexes)
                {
                    _knownGoodHashImporter.RemoveIndexes();
                    _knownGoodHashImporter.AddIndexes();
                }

                //upgrade the database
                _logger.Info("updating hashlist to current version.");
                _hashDbManager.UpgradeDatabaseToCurrentVersion();
                _logger.Info("finished updating hashlist to current version.");
            });

            //continue after the task has completed
            return backupTask.ContinueWith(task =>
            {
                //if the task didn't fault then we're done here
                if (!task.IsFaulted)
                {
                    File.Delete(tempDbPath);
                    return;
                }

                //other wise start back up
                _hashDbManager.Dispose();
                _hashDbHelper.Dispose();

                //get the exception
                var exception = task.Exception.InnerException;

                // Without a backup the upgrade never started, so the live database stays in place.
                if (!backedUp)
                {
                    throw new HashListMigrationFailedException(dbPath, exception);
                }

                //delete the old hashlist database
                try
                {
                    File.Delete(dbPath);
                }
                catch (Exception deleteException)
                {
                    // If the damaged database cannot be deleted, both errors are wrapped and the
                    // backup path is reported so the user can restore it by hand.
                    throw new HashListMigrationFailedException(dbPath, tempDbPath,
                        new AggregateException(deleteException, exception));
                }

                //move the old db back
                File.Copy(tempDbPath, dbPath);

                // Restore succeeded; the backup file is left in place and the wrapped exception
                // carries no backup path.
                throw new HashListMigrationFailedException(dbPath, exception);
            });
        }

        private readonly IHashListDbManager _hashDbManager;
        private readonly ILogger _logger;
        private readonly IHashFileManager _knownGoodHashImporter;
        private readonly IHashDbHelper _hashDbHelper;
    }
}
