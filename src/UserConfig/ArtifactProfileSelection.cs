/*
 * Holds a profile's selected platform and tag pairs in a private list, copied on construction so
 * that later changes to the source sequence do not affect it.
 */
using System.Collections.Generic;
using Zaldaro.Utilities.Future;

namespace Zaldaro.Engine.Common.UserConfig
{
    internal class ArtifactProfileSelection
    {
        internal ArtifactProfileSelection(IEnumerable<SelectedItem> selectedItems)
        {
            _selectedItems = new List<SelectedItem>(selectedItems);
        }

        internal ArtifactProfileSelection()
        {
            _selectedItems = new List<SelectedItem>();
        }

        internal IEnumerable<SelectedItem> SelectedItems => _selectedItems;

        internal bool Empty => _selectedItems.Count == 0;

        internal ArtifactProfileSelection Merge(ArtifactProfileSelection other)
        {
            // Returns a new selection and leaves both inputs unchanged. Both sides are wrapped in
            // Set<SelectedItem> and united, so items equal by platform and tag appear once.
            return new ArtifactProfileSelection(new Set<SelectedItem>(SelectedItems).Union(new Set<SelectedItem>(other.SelectedItems)));
        }

        private readonly List<SelectedItem> _selectedItems;
    }
}
