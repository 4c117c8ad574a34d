/*
 * Declares how search definitions are stored against a scan and how the definitions for a scan are
 * read back as an enumerable.
 */
using Zaldaro.Axiom.Model.Case.Api.Scan;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface IDerivedSearchDefinitionManager 
    {
        void AddSearchDefinitions(IScan scan, System.Collections.Generic.IReadOnlyCollection<ISearchDefinition> searchDefinitions);

        System.Collections.Generic.IEnumerable<ISearchDefinition> GetSearchDefinitions(IScan scan);
    }
}
