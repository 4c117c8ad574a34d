/*
 * Decides whether a source should be marked as not user-accessible by asking an ordered list of
 * filters. Filters are added through AddFilter, which returns this so calls can be chained.
 * WriteSourceAccessibility writes the IsUserAccessible attribute with "0" through the source
 * manager as soon as any filter returns false. When every filter returns true, nothing is written,
 * so accessibility is only ever recorded as a negative.
 */
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using DiscUtils;

namespace Zaldaro.Engine.Common.AccessibilityFilters
{
    public class AccessibilityWriter : IAccessibilityWriter
    {
        /// <summary>
        /// The attribute value stored under IsUserAccessible to mark a source inaccessible.
        /// </summary>
        const string ValueForInaccessible = "0";
        private readonly IManagerProvider _managerProvider;
        /// <summary>
        /// Filters are evaluated in the order they were added, and All stops at the first filter
        /// that returns false.
        /// </summary>
        readonly List<IAccessibleFilter> _filters = new List<IAccessibleFilter>();

        public AccessibilityWriter(IManagerProvider managerProvider)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            _managerProvider = managerProvider;
        }

        /// <summary>
        /// Neither null nor duplicate filters are rejected here.
        /// </summary>
        public IAccessibilityWriter AddFilter(IAccessibleFilter accessibleFilter)
        {
            _filters.Add(accessibleFilter);
            return this;
        }

        /// <summary>
        /// A null source, or an empty filter list (All on an empty sequence is true), returns
        /// without writing anything. Each filter receives the provider's source manager.
        /// </summary>
        public void WriteSourceAccessibility(ISource? parent, ISource? source, IFileSystem? fileSystemName)
        {
            //Consensus. No filter asserted inaccessibility.
            if (source == null || _filters.All(filter => filter.IsAccessible(parent, source, _managerProvider.Source, fileSystemName)))
            {
                return;
            }

            //A filter claimed inaccessibility
            ForceSourceInaccessible(source);
        }

        /// <summary>
        /// Writes the attribute unconditionally, without consulting any filter.
        /// </summary>
        public void ForceSourceInaccessible(ISource source)
        {
            _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.IsUserAccessible, ValueForInaccessible);
        }
    }
}
