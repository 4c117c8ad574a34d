/*
 * Maps fixed GUIDs to functions that build a source from the current search information. The
 * constructor registers the root searchable source, and callers ask whether a GUID is known before
 * resolving it.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Sources
{
    public class SpecialSourceRepository : ISpecialSourceRepository
    {
        private readonly Dictionary<Guid, Func<ISearchInformation, ISource>> _sourceMap =
            new Dictionary<Guid, Func<ISearchInformation, ISource>>();

        public SpecialSourceRepository()
        {
            _sourceMap.Add(RootSearchableSource.RootSearchableSourceId, RootSearchableSource.GetSource);
        }

        public bool HasSource(Guid guid)
        {
            return _sourceMap.ContainsKey(guid);
        }

        /// <summary>
        /// Unknown GUIDs return null instead of throwing. A known GUID calls its function on every
        /// resolve, so the source is not cached here.
        /// </summary>
        public ISource ResolveSource(Guid guid, ISearchInformation searchInformation)
        {
            if (!HasSource(guid))
            {
                return null;
            }

            return _sourceMap[guid].Invoke(searchInformation);
        }
    }
}
