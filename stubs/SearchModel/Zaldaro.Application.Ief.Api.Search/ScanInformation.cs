// Stand-in for the scan information of Zaldaro.Application.Ief.Api.Search: the explored state of one scan.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Application.Ief.Api.Search
{
    public class ScanInformation<T> : IScanInformation<T>
    {
        /// <param name="idOf">Gives a source's id (for sources of the case model, its SourceId).</param>
        public ScanInformation(Func<T, SourceTypeId> idOf)
        {
            ExploredSources = new ExploredSourceCollection<T>(idOf);
            CompletedSourceCollection = new CompletedSourceCollection<T>(idOf);
        }

        public IExploredSourceCollection<T> ExploredSources { get; }

        public ExploredSourceEvidenceCollection ExploredSourceEvidences { get; } = new ExploredSourceEvidenceCollection();

        public CompletedSourceCollection<T> CompletedSourceCollection { get; }
    }
}
