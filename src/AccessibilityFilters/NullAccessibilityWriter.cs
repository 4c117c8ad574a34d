/*
 * Implements the writer contract while doing nothing: added filters are discarded and no attribute
 * is ever written, even by ForceSourceInaccessible.
 */
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.AccessibilityFilters
{
    public class NullAccessibilityWriter : IAccessibilityWriter
    {
        /// <summary>
        /// Still returns this, so chained AddFilter calls keep working.
        /// </summary>
        public IAccessibilityWriter AddFilter(IAccessibleFilter accessibleFilter)
        {
            return this;
        }

        public void WriteSourceAccessibility(ISource? parent, ISource? source, IFileSystem? fileSystem)
        {
            // No-op
        }

        public void ForceSourceInaccessible(ISource source)
        {
            // No-op
        }
    }
}
