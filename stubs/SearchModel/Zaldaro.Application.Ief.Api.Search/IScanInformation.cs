// Stand-in for Zaldaro.Application.Ief.Api.Search.IScanInformation, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api.Search
{
    /// <summary>What one scan has explored so far: sources, evidence records and completed sources.</summary>
    public interface IScanInformation<T>
    {
        IExploredSourceCollection<T> ExploredSources { get; }

        ExploredSourceEvidenceCollection ExploredSourceEvidences { get; }

        CompletedSourceCollection<T> CompletedSourceCollection { get; }
    }
}
