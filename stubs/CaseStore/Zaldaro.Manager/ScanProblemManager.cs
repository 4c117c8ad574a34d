// Stand-in for Zaldaro.Manager.ScanProblemManager, from an assembly that cannot be had here.
// The problems of a scan's search locations, in SQLite.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Data;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case.Errors;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    public class ScanProblemManager : IScanProblemManager
    {
        private readonly DataStoreSQLite _store;

        public ScanProblemManager(IDataStore dataStore)
        {
            _store = dataStore as DataStoreSQLite ?? throw new NotSupportedException("The scan problems are kept in a DataStoreSQLite case store.");
        }

        public void Add(ScanTypeId scanId, string location, ErrorReason reason, string formatParameters)
        {
            _store.Execute(
                "INSERT INTO scan_problem (scan_id, location, reason, format_parameters) VALUES (@scan, @location, @reason, @parameters)",
                ("@scan", Text(scanId)), ("@location", location), ("@reason", reason?.ToString()), ("@parameters", formatParameters));
        }
    }
}
