/*
 * Defines the contract for building a filter chain, applying it to a source, or forcing a source
 * to be inaccessible.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;
using DiscUtils;

namespace Zaldaro.Engine.Common.AccessibilityFilters
{
    public interface IAccessibilityWriter
    {
        IAccessibilityWriter AddFilter(IAccessibleFilter accessibleFilter);
        void WriteSourceAccessibility(ISource? parent, ISource? source, IFileSystem? fileSystem);
        void ForceSourceInaccessible(ISource source);
    }
}
