/*
 * Defines one accessibility check; returning false is enough to get the source marked
 * inaccessible.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Manager;
using DiscUtils;

namespace Zaldaro.Engine.Common.AccessibilityFilters
{
    public interface IAccessibleFilter
    {
        bool IsAccessible(ISource? parent, ISource? source, ISourceManager sourceManager, IFileSystem? fileSystem);
    }
}
