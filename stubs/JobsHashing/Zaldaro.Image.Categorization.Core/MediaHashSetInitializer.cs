// Stand-in for Zaldaro.Image.Categorization.Core.MediaHashSetInitializer, from an assembly that cannot be had here.
// Maps each enabled hash set to the media category its matches are filed under in the case: the hash set's
// category, or its name when it has none.
using System;
using Zaldaro.Manager;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Image.Categorization.Model;

namespace Zaldaro.Image.Categorization.Core
{
    public class MediaHashSetInitializer
    {
        /// <param name="mediaCategoryManager">The case's media category manager (IManagerProvider.MediaCategoryManager).</param>
        public MediaHashSetInitializer(IMediaCategoryManager mediaCategoryManager)
        {
            MediaCategoryManager = mediaCategoryManager;
        }

        public IMediaCategoryManager MediaCategoryManager { get; }

        public IReadOnlyDictionary<Guid, string> LoadMediaCategoryHashSetsMapping(IEnumerable<IHashset> enabledHashSets)
        {
            var mapping = new Dictionary<Guid, string>();
            foreach (var hashset in enabledHashSets ?? Enumerable.Empty<IHashset>())
            {
                mapping[hashset.Id] = string.IsNullOrWhiteSpace(hashset.Category) ? hashset.Name : hashset.Category;
            }

            return mapping;
        }
    }
}
