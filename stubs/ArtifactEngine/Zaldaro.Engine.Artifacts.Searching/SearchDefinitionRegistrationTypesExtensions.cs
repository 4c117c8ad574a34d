// Stand-in for Zaldaro.Engine.Artifacts.Searching.SearchDefinitionRegistrationTypesExtensions, from an assembly that cannot be had here.
// Splits a combined flags value into its single flags.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public static class SearchDefinitionRegistrationTypesExtensions
    {
        /// <summary>The single flags set in the value, lowest first; None gives an empty sequence.</summary>
        public static IEnumerable<SearchDefinitionRegistrationTypes> ContainedRegistrationTypes(this SearchDefinitionRegistrationTypes registrationTypes)
        {
            return Enum.GetValues(typeof(SearchDefinitionRegistrationTypes))
                .Cast<SearchDefinitionRegistrationTypes>()
                .Where(t => t != SearchDefinitionRegistrationTypes.None && (registrationTypes & t) == t)
                .ToList();
        }
    }
}
