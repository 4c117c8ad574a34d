/*
 * Produces a ready-to-use accessibility writer.
 */
namespace Zaldaro.Engine.Common.AccessibilityFilters
{
    public interface IAccessibilityWriterFactory
    {
        IAccessibilityWriter Create();
    }
}
