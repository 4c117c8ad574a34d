// Stand-in for Zaldaro.Engine.ArtifactProcessing.PrivilegedContentFilter, from an assembly that cannot be had here.
// Privileged-content keywords: finds which of them occur (as whole words, ignoring case) in text and in a hit's string fragments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Axiom.Common.Keywords;
using Zaldaro.Axiom.Model.Case.Api.Tags;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public class PrivilegedContentFilter
    {
        private readonly IReadOnlyList<Entry> _entries;

        /// <param name="keywords">Each keyword's search term, the keyword, and the tag a match gets.</param>
        public PrivilegedContentFilter(IEnumerable<(string Term, ITaggableKeyword Keyword, ITag Tag)> keywords)
        {
            _entries = (keywords ?? throw new ArgumentNullException(nameof(keywords)))
                .Where(k => !string.IsNullOrWhiteSpace(k.Term) && k.Keyword != null)
                .Select(k => new Entry(k.Term, k.Keyword, k.Tag))
                .ToList();
        }

        /// <summary>The keywords found in text, each once, in keyword order; with stopAtFirstMatch at most one.</summary>
        public IEnumerable<(ITaggableKeyword, ITag)> GetKeywordMatches(string text, bool stopAtFirstMatch)
        {
            var matches = new List<(ITaggableKeyword, ITag)>();
            if (string.IsNullOrEmpty(text))
            {
                return matches;
            }

            foreach (var entry in _entries)
            {
                if (entry.Pattern.IsMatch(text))
                {
                    matches.Add((entry.Keyword, entry.Tag));
                    if (stopAtFirstMatch)
                    {
                        break;
                    }
                }
            }

            return matches;
        }

        /// <summary>The keywords found in any string value of the hit's fragments, each once.</summary>
        public IEnumerable<(ITaggableKeyword, ITag)> GetKeywordMatchesInStringFragment(IArtifact artifact, IFoundHit hit)
        {
            if (hit == null)
            {
                return Enumerable.Empty<(ITaggableKeyword, ITag)>();
            }

            var texts = hit.Values.Select(f => f?.Value).OfType<string>().Where(s => s.Length > 0).ToList();
            return _entries
                .Where(e => texts.Any(t => e.Pattern.IsMatch(t)))
                .Select(e => (e.Keyword, e.Tag))
                .ToList();
        }

        private sealed class Entry
        {
            public Entry(string term, ITaggableKeyword keyword, ITag tag)
            {
                Pattern = new Regex(@"(?<!\w)" + Regex.Escape(term.Trim()) + @"(?!\w)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                Keyword = keyword;
                Tag = tag;
            }

            public Regex Pattern { get; }

            public ITaggableKeyword Keyword { get; }

            public ITag Tag { get; }
        }
    }
}
