/*
 * Returns a new builder on each call. A change that disables hibernation is added only when the
 * ini and case settings ask for it; otherwise the builder is empty and Commit and Rollback do
 * nothing.
 */
using Zaldaro.Application.Search.Settings;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class SearchEnvironmentFactory : ISearchEnvironmentFactory
    {
        public ISearchEnvironmentBuilder Create()
        {
            var builder = new SearchEnvironmentBuilder();
            ConfigureForNcf(builder);

            return builder;
        }

        private static void ConfigureForNcf(ISearchEnvironmentBuilder searchEnvironment)
        {
            // Disable hibernation for the duration of the search if specified in the ini
            if (IniAndCaseSettings.DisableHibernation)
            {
                searchEnvironment.WithEnvironmentChange(new DisableHibernationEnvironmentChange());
            }
        }
    }
}
