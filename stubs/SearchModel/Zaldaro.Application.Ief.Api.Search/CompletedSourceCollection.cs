// Stand-in for the completed-source collection of Zaldaro.Application.Ief.Api.Search: the sources whose metadata
// has been written, by source id.
using System;
using System.Collections.Concurrent;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Application.Ief.Api.Search
{
    public class CompletedSourceCollection<T>
    {
        private readonly Func<T, SourceTypeId> _idOf;
        private readonly ConcurrentDictionary<SourceTypeId, byte> _completed = new ConcurrentDictionary<SourceTypeId, byte>();

        public CompletedSourceCollection(Func<T, SourceTypeId> idOf)
        {
            _idOf = idOf ?? throw new ArgumentNullException(nameof(idOf));
        }

        public void MarkSourceComplete(T source)
        {
            TryMarkSourceComplete(source);
        }

        /// <summary>True when the source was not marked before (the caller is the first to complete it).</summary>
        public bool TryMarkSourceComplete(T source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return _completed.TryAdd(_idOf(source), 0);
        }

    }
}
