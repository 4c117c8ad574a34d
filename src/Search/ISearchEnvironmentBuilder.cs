/*
 * Declares a fluent builder where WithEnvironmentChange returns the builder for chaining, and
 * Commit and Rollback take no arguments.
 */
namespace Zaldaro.Engine.Common.Search
{
    public interface ISearchEnvironmentBuilder
    {
        ISearchEnvironmentBuilder WithEnvironmentChange(IEnvironmentChange change);
        void Commit();
        void Rollback();
    }
}
