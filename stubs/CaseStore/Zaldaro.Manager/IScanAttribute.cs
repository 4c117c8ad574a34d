// Stand-in for Zaldaro.Manager.IScanAttribute, from an assembly that cannot be had here.
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Manager
{
    public interface IScanAttribute
    {
        ScanTypeId ScanId { get; }

        string Name { get; }

        string Value { get; }
    }
}
