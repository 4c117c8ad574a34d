/*
 * Declares an internal factory whose parameterless Create returns an ISearchEnvironmentBuilder.
 */
namespace Zaldaro.Engine.Common.Search
{
    internal interface ISearchEnvironmentFactory
    {
        ISearchEnvironmentBuilder Create();
    }
}
