// Stand-in for Zaldaro.Data.SQLite.SourceTree, from an assembly that cannot be had here.
// The sources under one root, loaded at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Application.Ief.Api.Settings;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Data.SQLite
{
    internal sealed class SourceTree : ISourceTree
    {
        private readonly Dictionary<SourceTypeId, ISource> _byId;
        private readonly ILookup<SourceTypeId, ISource> _byParent;

        public SourceTree(IEnumerable<ISource> sources)
        {
            var list = sources.ToList();
            _byId = list.ToDictionary(s => s.SourceId);
            _byParent = list.ToLookup(s => s.ParentSourceId);
        }

        /// <summary>Every source below the given one (children, their children...), not the source itself.</summary>
        public IEnumerable<ISource> GetAllUnderlyingChildren(ISource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            var result = new List<ISource>();
            var pending = new Queue<SourceTypeId>();
            pending.Enqueue(source.SourceId);
            while (pending.Count > 0)
            {
                foreach (var child in _byParent[pending.Dequeue()])
                {
                    result.Add(child);
                    pending.Enqueue(child.SourceId);
                }
            }
            return result;
        }

        /// <summary>The friendly values from the root down to the source, joined by the separator.</summary>
        public string GetFriendlyPath(ISource source, string separator)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            var names = new List<string>();
            var current = source;
            var seen = new HashSet<SourceTypeId>();
            while (current != null && seen.Add(current.SourceId))
            {
                names.Add(current.FriendlyValue);
                _byId.TryGetValue(current.ParentSourceId, out current);
            }
            names.Reverse();
            return string.Join(separator ?? "\\", names);
        }
    }
}
