// Stand-in for Zaldaro.Application.Search.SearchDefinitions.Searches, from an assembly that cannot be had here.
using System;
using System.Text;
using Zaldaro.Artifacts.Api.Engine;

namespace Zaldaro.Application.Search.SearchDefinitions
{
    public static class Searches
    {
        /// <summary>The display name of a search type: its name with spaces between words ("MemoryArtifacts" gives "Memory Artifacts").</summary>
        public static string NameOf(SearchType searchType)
        {
            var name = searchType.ToString();
            var text = new StringBuilder(name.Length + 8);
            for (var i = 0; i < name.Length; i++)
            {
                var c = name[i];
                if (i > 0 && char.IsUpper(c) && (char.IsLower(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1]) && char.IsUpper(name[i - 1]))))
                {
                    text.Append(' ');
                }

                text.Append(c == '_' ? ' ' : c);
            }

            return text.ToString();
        }
    }
}
