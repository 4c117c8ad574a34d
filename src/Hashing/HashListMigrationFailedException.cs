using System;
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.Hashing
{
    /// <summary>
    /// Indicates that a hashlist DB failed to migrate in some way.
    /// </summary>
    public class HashListMigrationFailedException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="originalPath"></param>
        /// <param name="backupPath"></param>
        /// <param name="innerException"></param>
        public HashListMigrationFailedException(
            string originalPath,
            string backupPath,
            Exception innerException)
            : base($"Failed to restore backup of the Hashlist Database at {originalPath} after failed migration, the backed-up database can be found at {backupPath} for a manual backup.", innerException)
        {
            // A non-null BackupPath marks the case where restoring failed and the backup still
            // exists; GetErrorMessage branches on it.
            BackupPath = backupPath;
            OriginalPath = originalPath;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="innerException"></param>
        public HashListMigrationFailedException(
            string databasePath,
            Exception innerException)
            : base("Failed to migrate the hashlist database", innerException)
        {
            // BackupPath stays null here, which means the original database was restored.
            OriginalPath = databasePath;
        }

        /// <summary>
        /// Path to the original hashlist database
        /// </summary>
        public string OriginalPath { get; }

        /// <summary>
        /// Path to the hashlist database backup
        /// </summary>
        public string BackupPath { get; }
    }
}
