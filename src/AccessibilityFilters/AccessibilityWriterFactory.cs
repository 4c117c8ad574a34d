/*
 * Builds an AccessibilityWriter over the shared manager provider, preloaded with the standard
 * filters.
 */
using Zaldaro.Contracts;
using Zaldaro.Manager;

namespace Zaldaro.Engine.Common.AccessibilityFilters
{
    public class AccessibilityWriterFactory : IAccessibilityWriterFactory
    {
        private readonly IManagerProvider _managerProvider;

        public AccessibilityWriterFactory(IManagerProvider managerProvider)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            _managerProvider = managerProvider;
        }

        public IAccessibilityWriter Create()
        {
            AccessibilityWriter writer = new AccessibilityWriter(_managerProvider);
            // Three filters are added in a fixed order: source type, then system file, then NTFS
            // special file. Because the writer stops at the first rejection, a File source is
            // rejected by the type filter before the other two run.
            writer.AddFilter(new InaccessibleSourceTypeFilter())
                .AddFilter(new SystemFileFilter())
                .AddFilter(new NtfsSpecialFileFilter());
            return writer;
        }
    }
}
