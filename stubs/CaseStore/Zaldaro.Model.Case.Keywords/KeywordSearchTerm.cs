// Stand-in for Zaldaro.Model.Case.Keywords.KeywordSearchTerm, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Model.Case.Keywords
{
    public class KeywordSearchTerm : IKeywordSearchTerm
    {
        public KeywordSearchTerm(Guid id, KeywordSearchAlertTermType termType, string term, string list, IReadOnlyCollection<EncodingType> encodings)
        {
            KeywordSearchTermId = id;
            TermType = termType;
            Term = term;
            List = list;
            Encodings = encodings ?? Array.Empty<EncodingType>();
        }

        public Guid KeywordSearchTermId { get; }

        public KeywordSearchAlertTermType TermType { get; }

        public string Term { get; }

        public string List { get; }

        public IReadOnlyCollection<EncodingType> Encodings { get; }
    }
}
