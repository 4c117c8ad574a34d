/*
 * Declares one call that derives a preferred thread count from search options.
 */
namespace Zaldaro.Engine.Common.Search
{
	public interface ISystemResources
	{
		int GetPreferredThreadCount(ISearchOptions options);
	}
}
