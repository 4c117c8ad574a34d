/*
 * Collects environment changes and applies or undoes them as a group. Commit and Rollback each
 * walk the changes from first to last. An exception from one change stops the loop, and later
 * changes are left untouched. Two builders are equal when they hold equal changes in the same
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Engine.Common.Search
{
    internal sealed class SearchEnvironmentBuilder : ISearchEnvironmentBuilder
    {
        private readonly IList<IEnvironmentChange> _environment = new List<IEnvironmentChange>();

        /// <summary>
        /// Duplicates are kept, so a change added twice is committed and rolled back twice. Returns
        /// the same builder so calls can be chained.
        /// </summary>
        public ISearchEnvironmentBuilder WithEnvironmentChange(IEnvironmentChange change)
        {
            _environment.Add(change);
            return this;
        }

        public void Commit()
        {
            foreach (var change in _environment)
            {
                change.Commit();
            }
        }

        public void Rollback()
        {
            foreach (var change in _environment)
            {
                change.Rollback();
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is SearchEnvironmentBuilder builder && Equals(builder);
        }

        public override int GetHashCode()
        {
            return _environment.GetHashCode();
        }

        private bool Equals(SearchEnvironmentBuilder other)
        {
            // Compares element by element with each change's Equals, so both the order and the
            // count must match.
            return _environment.SequenceEqual(other._environment);
        }
    }
}
