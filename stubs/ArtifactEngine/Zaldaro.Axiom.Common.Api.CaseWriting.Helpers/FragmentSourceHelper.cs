// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.FragmentSourceHelper, from an assembly that cannot be had here.
// Finds the case source of a searchable source among the sources the scan explored (by its key with and
// without the search's source prefix); a root or memory-image searchable maps to the search's original source.
using System;
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public class FragmentSourceHelper : IFragmentSourceHelper
    {
        private readonly ISourceHelper _sourceHelper;
        private readonly ISourceKeyGenerator _sourceKeyGenerator;

        public FragmentSourceHelper(ISourceHelper sourceHelper, ISourceKeyGenerator sourceKeyGenerator)
        {
            _sourceHelper = sourceHelper;
            _sourceKeyGenerator = sourceKeyGenerator ?? throw new ArgumentNullException(nameof(sourceKeyGenerator));
        }

        public ISource GetSourceForSearchableSource(ISearchableSource source, ISearchInformation searchInformation)
        {
            if (source == null || searchInformation == null)
            {
                return null;
            }

            var original = searchInformation.OriginalSource;
            if (source.SearchType == SearchType.MemoryArtifacts || source.SearchType == SearchType.MemoryRulesSearching)
            {
                return original;
            }

            var value = source.Value;
            if (string.IsNullOrEmpty(value))
            {
                return original;
            }

            var explored = searchInformation.ScanInformation?.ExploredSources;
            if (explored != null)
            {
                foreach (var key in Keys(value, searchInformation.FileFolderSourcePrefix))
                {
                    if (explored.Contains(key))
                    {
                        return explored.GetSourceByPath(key);
                    }
                }
            }

            var current = searchInformation.CurrentSource;
            if (current != null && (current.Value == value || current.FriendlyValue == value))
            {
                return current;
            }

            if (original != null && (original.Value == value || original.FriendlyValue == value || original.Location == value))
            {
                return original;
            }

            return null;
        }

        private IEnumerable<string> Keys(string value, string prefix)
        {
            yield return value;
            foreach (var separator in new[] { '\\', '/' })
            {
                yield return _sourceKeyGenerator.GetSourceKeyForPath(value, prefix, separator);
                yield return _sourceKeyGenerator.GetSourceKeyForPath(value, (string)null, separator);
            }
        }
    }
}
