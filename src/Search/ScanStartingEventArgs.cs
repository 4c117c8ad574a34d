/*
 * Event data raised before a scan begins, carrying the scan definition and settings for code in
 * this assembly. A handler may supply a hash lookup. Cancel sets Cancelled, and nothing here
 * clears it again.
 */
using System;
using Zaldaro.ApplicationSettings;
using Zaldaro.Data.Hashing;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class ScanStartingEventArgs : EventArgs
    {
        public ScanStartingEventArgs(IScanDefinition scanDefinition, IApplicationSettings applicationSettings)
        {
            ScanDefinition = scanDefinition;
            ApplicationSettings = applicationSettings;
        }

        public IHashLookup HashLookup { get; set; }

        public bool Cancelled { get; private set; }

        internal IScanDefinition ScanDefinition { get; }

        internal IApplicationSettings ApplicationSettings { get; }

        internal void Cancel()
        {
            Cancelled = true;
        }
    }
}
