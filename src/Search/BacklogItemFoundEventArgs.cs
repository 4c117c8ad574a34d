/*
 * Event data carrying a search definition together with the AllArtifacts flag. Both values are set
 * once by the constructor.
 */
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search
{
    public class BacklogItemFoundEventArgs : System.EventArgs
    {
        public BacklogItemFoundEventArgs(ISearchDefinition def, bool allArtifacts)
        {
            SearchDefinition = def;
            AllArtifacts = allArtifacts;
        }

        public ISearchDefinition SearchDefinition { get; private set; }

        public bool AllArtifacts { get; private set; }
    }
}
