namespace Zaldaro.Engine.Common.SearchDefinitions
{
    using Zaldaro.Analytics;
    using System.Collections.Generic;
    using System.IO;
    using Newtonsoft.Json;

    /// <summary>
    /// Represents a search alert.
    /// </summary>
    public sealed class SearchAlert : ISearchAlert
    {
        private readonly string _keyword;
        private readonly bool _regex;
        private readonly bool _caseSensitive;
        private readonly bool _audibleAlert;
        private readonly bool _emailAlert;

        /// <summary>
        /// The constructor is internal, so code outside this assembly gets alerts only through the
        /// parsers below, or by JSON deserialization.
        /// </summary>
        [JsonConstructor]
        internal SearchAlert(string keyword, bool regex, bool caseSensitive, bool audibleAlert, bool emailAlert)
        {
            this._keyword = keyword;
            this._regex = regex;
            this._caseSensitive = caseSensitive;
            this._audibleAlert = audibleAlert;
            this._emailAlert = emailAlert;
        }

        [JsonProperty]
        internal string Keyword => _keyword;

        [JsonProperty]
        internal bool Regex => _regex;

        [JsonProperty]
        internal bool AudibleAlert => _audibleAlert;

        [JsonProperty]
        internal bool EmailAlert => _emailAlert;

        [JsonProperty]
        internal bool CaseSensitive => _caseSensitive;

        /// <summary>
        /// Parses the <see cref="SearchAlert" /> entries from a file.
        /// </summary>
        /// <param name="path">The path to the search alerts file.</param>
        /// <param name="audibleAlert">True, if an audible alert should be emitted.</param>
        /// <param name="emailAlert">True, if an email should be sent.</param>
        /// <returns>Enumerable of <see cref="SearchAlert" />.</returns>
        public static IEnumerable<SearchAlert> FromTxtFile(string path, bool audibleAlert, bool emailAlert)
        {
            // A missing file yields no alerts instead of throwing. As an iterator, this method
            // does not check or read the file until the result is enumerated. The file stays open
            // until enumeration ends or the enumerator is disposed.
            if (!File.Exists(path))
            {
                yield break;
            }

            using (var reader = new StreamReader(path))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Only truly empty lines are skipped; a line of spaces becomes a keyword.
                    // Every keyword from a text file has regex and case sensitivity off.
                    if (line == string.Empty)
                    {
                        continue;
                    }

                    yield return new SearchAlert(line, false, false, audibleAlert, emailAlert);
                }
            }
        }

        /// <summary>
        /// Parses the <see cref="SearchAlert" /> entries from a file.
        /// </summary>
        /// <param name="path">The path to the search alerts file.</param>
        /// <param name="audibleAlert">True, if an audible alert should be emitted.</param>
        /// <param name="emailAlert">True, if an email should be sent.</param>
        /// <returns>Enumerable of <see cref="SearchAlert" />.</returns>
        public static IEnumerable<SearchAlert> FromKwsFile(string path, bool audibleAlert, bool emailAlert)
        {
            if (!File.Exists(path))
            {
                yield break;
            }

            using (var reader = new StreamReader(path))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var items = line.Split('\u0002');
                    if (items.Length != 3)
                    {
                        continue;
                    }

                    yield return new SearchAlert(items[2], items[0] == "1", items[1] == "1", audibleAlert, emailAlert);
                }
            }
        }
    }
}
