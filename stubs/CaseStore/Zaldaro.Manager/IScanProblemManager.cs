// Stand-in for Zaldaro.Manager.IScanProblemManager, from an assembly that cannot be had here.
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Model.Case.Errors;

namespace Zaldaro.Manager
{
    /// <summary>Records the problems of a scan's search locations.</summary>
    public interface IScanProblemManager
    {
        void Add(ScanTypeId scanId, string location, ErrorReason reason, string formatParameters);
    }
}
