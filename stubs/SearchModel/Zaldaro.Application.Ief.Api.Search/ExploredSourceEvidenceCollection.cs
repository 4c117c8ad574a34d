// Stand-in for the explored source-evidence collection of Zaldaro.Application.Ief.Api.Search: the evidence records
// a scan has made or reused, keyed by their root source path.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Zaldaro.Model.Case;

namespace Zaldaro.Application.Ief.Api.Search
{
    public class ExploredSourceEvidenceCollection
    {
        private readonly ConcurrentDictionary<string, ISourceEvidence> _byPath =
            new ConcurrentDictionary<string, ISourceEvidence>(StringComparer.Ordinal);

        public bool Contains(string path)
        {
            return path != null && _byPath.ContainsKey(path);
        }

        public void AddSourceEvidence(string path, ISourceEvidence sourceEvidence)
        {
            _byPath[path ?? throw new ArgumentNullException(nameof(path))] = sourceEvidence;
        }

    }
}
