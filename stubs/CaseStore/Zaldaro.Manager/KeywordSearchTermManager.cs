// Stand-in for Zaldaro.Manager.KeywordSearchTermManager, from an assembly that cannot be had here.
// The keyword search terms of the case, in SQLite.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Data.SQLite;
using Zaldaro.Model.Case.Keywords;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class KeywordSearchTermManager : IKeywordSearchTermManager
    {
        private readonly DataStoreSQLite _store;

        public KeywordSearchTermManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public IKeywordSearchTerm AddKeywordSearchTerm(KeywordSearchAlertTermType termType, string term, string list, IReadOnlyCollection<EncodingType> encodings)
        {
            var encodingList = (IReadOnlyCollection<EncodingType>)(encodings ?? Array.Empty<EncodingType>()).ToList();
            var existing = _store.Query(
                "SELECT keyword_search_term_id FROM keyword_search_term WHERE term_type = @type AND term IS @term AND list IS @list AND encodings = @encodings",
                r => RecordReader.ReadGuid(r, 0),
                ("@type", (int)termType), ("@term", term), ("@list", list), ("@encodings", string.Join(",", encodingList))).FirstOrDefault();
            if (existing != Guid.Empty)
            {
                return new KeywordSearchTerm(existing, termType, term, list, encodingList);
            }

            var id = Guid.NewGuid();
            _store.Execute(
                "INSERT INTO keyword_search_term (keyword_search_term_id, term_type, term, list, encodings) VALUES (@id, @type, @term, @list, @encodings)",
                ("@id", Text(id)), ("@type", (int)termType), ("@term", term), ("@list", list), ("@encodings", string.Join(",", encodingList)));
            return new KeywordSearchTerm(id, termType, term, list, encodingList);
        }
    }
}
