// Stand-in for Zaldaro.Manager.SourceExceptionManager, from an assembly that cannot be had here.
// Problems met on sources, in SQLite.
using System;
using System.Drawing;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case.Errors;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class SourceExceptionManager : ISourceExceptionManager
    {
        private readonly DataStoreSQLite _store;

        public SourceExceptionManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public Color ExceptionTagColor => Color.Red;

        public void AddException(ScanTypeId scanId, SourceTypeId sourceId, Guid artifactVersionId, ErrorReason reason)
        {
            _store.Execute(
                "INSERT INTO source_exception (scan_id, source_id, artifact_version_id, reason) VALUES (@scan, @source, @version, @reason)",
                ("@scan", Text(scanId)), ("@source", Text(sourceId)), ("@version", Text(artifactVersionId)), ("@reason", reason?.ToString()));
        }
    }
}
