// Stand-in for Zaldaro.Manager.IKeywordSearchTermManager, from an assembly that cannot be had here.
using System.Collections.Generic;
using Zaldaro.Model.Case.Keywords;

namespace Zaldaro.Manager
{
    public interface IKeywordSearchTermManager
    {
        IKeywordSearchTerm AddKeywordSearchTerm(KeywordSearchAlertTermType termType, string term, string list, IReadOnlyCollection<EncodingType> encodings);
    }
}
