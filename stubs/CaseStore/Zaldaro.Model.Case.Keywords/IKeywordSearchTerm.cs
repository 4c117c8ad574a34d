// Stand-in for Zaldaro.Model.Case.Keywords.IKeywordSearchTerm, from an assembly that cannot be had here.
// A keyword search term recorded in the case.
using System;
using System.Collections.Generic;

namespace Zaldaro.Model.Case.Keywords
{
    public interface IKeywordSearchTerm
    {
        Guid KeywordSearchTermId { get; }

        KeywordSearchAlertTermType TermType { get; }

        string Term { get; }

        string List { get; }

        IReadOnlyCollection<EncodingType> Encodings { get; }
    }
}
