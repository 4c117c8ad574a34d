// Stand-in for Zaldaro.Model.Case.Keywords.KeywordSearchTermFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Keywords
{
    public class KeywordSearchTermFactory
    {
        /// <summary>A term that is not stored in a case, with a new id and no encodings.</summary>
        public IKeywordSearchTerm Create(string term, KeywordSearchAlertTermType termType, string list)
        {
            return new KeywordSearchTerm(Guid.NewGuid(), termType, term, list, Array.Empty<EncodingType>());
        }
    }
}
