// Stand-in for Zaldaro.Data.SQLite.DataStoreSQLite, from an assembly that cannot be had here.
// The case store on SQLite: opens (or creates) the database file the caller names, creates the
// tables the managers use, and runs their parameterized SQL on one connection, one thread at a time.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Ids;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data.Sqlite.Connection;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.DateTimeFormat;

namespace Zaldaro.Data.SQLite
{
    public class DataStoreSQLite : IDataStore, ISourceEvidenceStore, IScanEvidenceStore, IFragmentDefinitionStore, IDisposable
    {
        private static readonly string[] Schema =
        {
            "CREATE TABLE IF NOT EXISTS case_info (case_info_id TEXT PRIMARY KEY, number TEXT, name TEXT, created_on TEXT, created_by TEXT, deleted_on TEXT, deleted_by TEXT, is_deleted INTEGER NOT NULL DEFAULT 0, logo TEXT, case_type_value INTEGER, case_type_name TEXT)",
            "CREATE TABLE IF NOT EXISTS case_note (case_info_id TEXT, created_on TEXT, created_by TEXT, note TEXT)",
            "CREATE TABLE IF NOT EXISTS case_attribute (case_info_id TEXT, name TEXT, value TEXT, PRIMARY KEY (case_info_id, name))",
            "CREATE TABLE IF NOT EXISTS case_user (case_info_id TEXT, user_info_id TEXT, PRIMARY KEY (case_info_id, user_info_id))",
            "CREATE TABLE IF NOT EXISTS user (user_id TEXT PRIMARY KEY)",
            "CREATE TABLE IF NOT EXISTS user_info (user_info_id TEXT PRIMARY KEY, user_id TEXT, name TEXT, created_on TEXT)",
            "CREATE TABLE IF NOT EXISTS product_config (product_config_id TEXT PRIMARY KEY, name TEXT, version TEXT)",
            "CREATE TABLE IF NOT EXISTS product_artifact_version (product_config_id TEXT, artifact_version_id TEXT, artifact_id TEXT, group_id TEXT, version INTEGER, name TEXT, PRIMARY KEY (product_config_id, artifact_version_id))",
            "CREATE TABLE IF NOT EXISTS scan (scan_id TEXT PRIMARY KEY, case_info_id TEXT, product_config_id TEXT, start_time TEXT, end_time TEXT, status INTEGER, name TEXT, scanned_by TEXT)",
            "CREATE TABLE IF NOT EXISTS scan_attribute (scan_id TEXT, name TEXT, value TEXT, PRIMARY KEY (scan_id, name))",
            "CREATE TABLE IF NOT EXISTS source (source_id TEXT PRIMARY KEY, parent_source_id TEXT, root_source_id TEXT, source_type INTEGER, value TEXT, friendly_value TEXT, location TEXT, md5 TEXT, sha1 TEXT, sha256 TEXT)",
            "CREATE INDEX IF NOT EXISTS source_parent ON source (parent_source_id)",
            "CREATE INDEX IF NOT EXISTS source_root ON source (root_source_id)",
            "CREATE TABLE IF NOT EXISTS source_attribute (source_id TEXT, name TEXT, type_id TEXT, value TEXT, value_blob BLOB, category INTEGER)",
            "CREATE INDEX IF NOT EXISTS source_attribute_source ON source_attribute (source_id)",
            "CREATE TABLE IF NOT EXISTS source_evidence (source_evidence_id TEXT PRIMARY KEY, source_id TEXT, evidence_number TEXT, location TEXT, search_mode INTEGER)",
            "CREATE TABLE IF NOT EXISTS case_evidence (case_info_id TEXT, source_evidence_id TEXT, PRIMARY KEY (case_info_id, source_evidence_id))",
            "CREATE TABLE IF NOT EXISTS scan_evidence (scan_id TEXT, source_evidence_id TEXT, PRIMARY KEY (scan_id, source_evidence_id))",
            "CREATE TABLE IF NOT EXISTS tag (tag_id TEXT PRIMARY KEY, case_info_id TEXT, name TEXT, description TEXT, color INTEGER, tag_type INTEGER)",
            "CREATE TABLE IF NOT EXISTS source_tag (case_info_id TEXT, source_id TEXT, tag_id TEXT, PRIMARY KEY (source_id, tag_id))",
            "CREATE TABLE IF NOT EXISTS hit_tag (case_info_id TEXT, hit_id TEXT, tag_id TEXT, is_synced INTEGER, PRIMARY KEY (hit_id, tag_id))",
            "CREATE TABLE IF NOT EXISTS hit (hit_id TEXT PRIMARY KEY, scan_id TEXT, artifact_version_id TEXT, hit_type INTEGER, has_deleted_source INTEGER, media_category TEXT)",
            "CREATE TABLE IF NOT EXISTS hit_location (hit_id TEXT, source_id TEXT, root_source_id TEXT, location TEXT, is_deleted INTEGER)",
            "CREATE INDEX IF NOT EXISTS hit_location_root ON hit_location (root_source_id)",
            "CREATE TABLE IF NOT EXISTS hit_fragment (hit_id TEXT, name TEXT, value TEXT, attachment_id TEXT, mime_type TEXT)",
            "CREATE TABLE IF NOT EXISTS hit_hash (hash TEXT, root_source_id TEXT, hit_id TEXT)",
            "CREATE INDEX IF NOT EXISTS hit_hash_root ON hit_hash (root_source_id)",
            "CREATE TABLE IF NOT EXISTS attachment (attachment_id TEXT PRIMARY KEY, mime_type TEXT, content BLOB, path TEXT)",
            "CREATE TABLE IF NOT EXISTS attachment_text (attachment_id TEXT PRIMARY KEY, text TEXT)",
            "CREATE TABLE IF NOT EXISTS keyword_search_term (keyword_search_term_id TEXT PRIMARY KEY, term_type INTEGER, term TEXT, list TEXT, encodings TEXT)",
            "CREATE TABLE IF NOT EXISTS fragment_definition (fragment_definition_id TEXT, artifact_version_id TEXT, name TEXT, sort_order INTEGER, precedence INTEGER, priority TEXT, data_type TEXT, PRIMARY KEY (fragment_definition_id, artifact_version_id))",
            "CREATE TABLE IF NOT EXISTS fragment_content_type (fragment_definition_id TEXT, content_type_id TEXT, content_type TEXT, PRIMARY KEY (fragment_definition_id, content_type_id))",
            "CREATE TABLE IF NOT EXISTS source_exception (scan_id TEXT, source_id TEXT, artifact_version_id TEXT, reason TEXT)",
            "CREATE TABLE IF NOT EXISTS scan_problem (scan_id TEXT, location TEXT, reason TEXT, format_parameters TEXT)",
        };

        private readonly object _lock;
        private readonly bool _inMemory;
        private readonly IMissingConnectionErrorHandler _missingConnectionErrorHandler;
        private SQLiteConnection _connection;
        private SQLiteTransaction _transaction;
        private int _updateDepth;
        private int _frequency;

        public DataStoreSQLite(
            ITypeIdFactory typeIdFactory,
            INcfRevisionManager ncfRevisionManager,
            string databasePath,
            IMissingConnectionErrorHandler missingConnectionErrorHandler,
            bool millisecondsProcessingEnabled)
        {
            TypeIdFactory = typeIdFactory ?? throw new ArgumentNullException(nameof(typeIdFactory));
            NcfRevisionManager = ncfRevisionManager ?? throw new ArgumentNullException(nameof(ncfRevisionManager));
            DatabasePath = databasePath ?? throw new ArgumentNullException(nameof(databasePath));
            _missingConnectionErrorHandler = missingConnectionErrorHandler;
            DateTimeFormatter = new DateTimeFormatter(millisecondsProcessingEnabled);

            _inMemory = databasePath == InMemoryCaseDatabase.Path;
            _lock = _inMemory ? InMemoryCaseDatabase.Lock : new object();
            _connection = _inMemory ? InMemoryCaseDatabase.Acquire() : OpenConnection(databasePath);
            lock (_lock)
            {
                foreach (var statement in Schema)
                {
                    Execute(statement);
                }
                // The schema revision is kept in the database header (user_version).
                Execute("PRAGMA user_version = " + NcfRevisionManager.CurrentRevision);
            }
        }

        public ITypeIdFactory TypeIdFactory { get; }

        public INcfRevisionManager NcfRevisionManager { get; }

        public string DatabasePath { get; }

        /// <summary>
        /// The commit frequency asked for. It is kept only: statements outside an update commit at once,
        /// and an update commits at its outermost EndUpdate, so that no connection holds the write lock
        /// that the connections of other threads wait for.
        /// </summary>
        public int Frequency => _frequency;

        public IDateTimeFormatter DateTimeFormatter { get; }

        public ISourceEvidenceStore SourceEvidence => this;

        public IScanEvidenceStore ScanEvidence => this;

        public IFragmentDefinitionStore FragmentDefinition => this;

        /// <summary>Opens a connection to a case database file.</summary>
        internal static SQLiteConnection OpenConnection(string databasePath)
        {
            var builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = databasePath;
            // Write-ahead logging lets the connections of several threads read while one writes.
            builder.JournalMode = SQLiteJournalModeEnum.Wal;
            builder.DefaultTimeout = 60;
            builder.BusyTimeout = 60000;
            var connection = new SQLiteConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        public void SetFrequency(int frequency)
        {
            if (frequency < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(frequency));
            }
            _frequency = frequency;
        }

        public void BeginUpdate()
        {
            Monitor.Enter(_lock);
            try
            {
                if (_updateDepth == 0)
                {
                    _transaction = Connection.BeginTransaction();
                }
                _updateDepth++;
            }
            catch
            {
                Monitor.Exit(_lock);
                throw;
            }
        }

        public void EndUpdate()
        {
            if (!Monitor.IsEntered(_lock) || _updateDepth == 0)
            {
                throw new InvalidOperationException("EndUpdate without BeginUpdate on this thread.");
            }
            try
            {
                _updateDepth--;
                if (_updateDepth == 0)
                {
                    var transaction = _transaction;
                    _transaction = null;
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            finally
            {
                Monitor.Exit(_lock);
            }
        }

        public void Flush()
        {
            lock (_lock)
            {
                if (_connection == null || _transaction != null)
                {
                    return;
                }
                Execute("PRAGMA wal_checkpoint");
            }
        }

        public void FinalizeDataStore()
        {
            lock (_lock)
            {
                if (_connection == null)
                {
                    return;
                }
                if (_transaction != null)
                {
                    _transaction.Commit();
                    _transaction.Dispose();
                    _transaction = null;
                    _updateDepth = 0;
                }
                Execute("PRAGMA optimize");
            }
        }

        public void Close()
        {
            lock (_lock)
            {
                if (_connection == null)
                {
                    return;
                }
                if (_transaction != null)
                {
                    _transaction.Commit();
                    _transaction.Dispose();
                    _transaction = null;
                    _updateDepth = 0;
                }
                if (_inMemory)
                {
                    InMemoryCaseDatabase.Release();
                }
                else
                {
                    _connection.Close();
                    _connection.Dispose();
                }
                _connection = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        ISourceEvidence ISourceEvidenceStore.Add(ISource source, string evidenceNumber, string location, SearchingMode searchMode, Guid sourceEvidenceId)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            Execute(
                "INSERT OR REPLACE INTO source_evidence (source_evidence_id, source_id, evidence_number, location, search_mode) VALUES (@id, @source, @number, @location, @mode)",
                ("@id", Text(sourceEvidenceId)), ("@source", Text(source.SourceId)), ("@number", evidenceNumber), ("@location", location), ("@mode", (int)searchMode));
            return new SourceEvidenceRecord(sourceEvidenceId, source.SourceId, evidenceNumber, location, searchMode);
        }

        void IScanEvidenceStore.Add(ScanTypeId scanId, Guid sourceEvidenceId)
        {
            Execute(
                "INSERT OR IGNORE INTO scan_evidence (scan_id, source_evidence_id) VALUES (@scan, @evidence)",
                ("@scan", Text(scanId)), ("@evidence", Text(sourceEvidenceId)));
        }

        IEnumerable<IFragmentDefinition> IFragmentDefinitionStore.GetByArtifactDefinitionVersion(IArtifactDefinitionVersion artifactVersion)
        {
            return Query(
                "SELECT fragment_definition_id, artifact_version_id, name FROM fragment_definition WHERE artifact_version_id = @version",
                r => (IFragmentDefinition)new FragmentDefinitionRecord(Guid.Parse(r.GetString(0)), Guid.Parse(r.GetString(1)), r.IsDBNull(2) ? null : r.GetString(2)),
                ("@version", Text(artifactVersion.ArtifactDefinitionVersionId)));
        }

        internal SQLiteConnection Connection => _connection ?? throw new ObjectDisposedException(nameof(DataStoreSQLite), "The case store is closed.");

        internal static string Text(Guid value) => value.ToString("D");

        internal static string Text(ScanTypeId value) => Text(value.Value);

        internal static string Text(SourceTypeId value) => Text(value.Value);

        internal static string Text(ScanArtifactHitTypeId value) => Text(value.Value);

        internal static string Text(DateTime value) => value.ToUniversalTime().ToString("o");

        internal static DateTime ParseDate(string value) => DateTime.Parse(value, null, System.Globalization.DateTimeStyles.RoundtripKind);

        /// <summary>Runs one statement with its parameters; returns the number of rows changed.</summary>
        internal int Execute(string sql, params (string Name, object Value)[] parameters)
        {
            lock (_lock)
            {
                try
                {
                    using (var command = CreateCommand(sql, parameters))
                    {
                        return command.ExecuteNonQuery();
                    }
                }
                catch (SQLiteException ex) when (HandleMissingConnection(ex))
                {
                    return 0;
                }
            }
        }

        internal List<T> Query<T>(string sql, Func<SQLiteDataReader, T> read, params (string Name, object Value)[] parameters)
        {
            lock (_lock)
            {
                var result = new List<T>();
                try
                {
                    using (var command = CreateCommand(sql, parameters))
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result.Add(read(reader));
                        }
                    }
                }
                catch (SQLiteException ex) when (HandleMissingConnection(ex))
                {
                }
                return result;
            }
        }

        internal object Scalar(string sql, params (string Name, object Value)[] parameters)
        {
            lock (_lock)
            {
                using (var command = CreateCommand(sql, parameters))
                {
                    var value = command.ExecuteScalar();
                    return value is DBNull ? null : value;
                }
            }
        }

        private SQLiteCommand CreateCommand(string sql, (string Name, object Value)[] parameters)
        {
            var command = new SQLiteCommand(sql, Connection, _transaction);
            foreach (var (name, value) in parameters)
            {
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>Hands a lost connection (I/O error) to the handler; true when it took care of it.</summary>
        private bool HandleMissingConnection(SQLiteException ex)
        {
            if (_missingConnectionErrorHandler == null)
            {
                return false;
            }
            return _missingConnectionErrorHandler.TryHandleMissingConnection(ex);
        }
    }
}
