using Zaldaro.Artifacts.Api.Engine;
using System;

namespace Zaldaro.Engine.Common.SearchStatus
{
    /// <summary>
    /// Carries display names rather than SearchType values, as produced by Searches.NameOf.
    /// </summary>
    internal class SearchTypeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The parameterless form leaves all three names null.
        /// </summary>
        internal SearchTypeChangedEventArgs() : base()
        {
        }

        internal SearchTypeChangedEventArgs(string lastSearchTypeName, string nextSearchTypeName, string evidenceNumber)
            : this()
        {
            LastSearchTypeName = lastSearchTypeName;
            NextSearchTypeName = nextSearchTypeName;
            EvidenceNumber = evidenceNumber;
        }

        /// <summary>
        /// Holds the previous search type method moved away from.
        /// </summary>
        internal string LastSearchTypeName { get; private set; }

        /// <summary>
        /// Holds the Next search type method moving to.
        /// </summary>
        internal string NextSearchTypeName { get; private set; }

        /// <summary>
        /// Taken from the active definition's location info when the type changed.
        /// </summary>
        internal string EvidenceNumber { get; private set; }
    }
}
