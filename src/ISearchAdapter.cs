/*
 * Converts an existing search definition into a concrete SearchDefinition, given a case path and
 * an optional replacement file system, which may be null.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using Zaldaro.Axiom.Model.Case.Api;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common
{
    public interface ISearchAdapter
    {
        SearchDefinition ToCaseFolder(ISearchDefinition original, string casePath, IFileSystem? newFileSystem);
    }
}
