// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces.ITypeIdFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Interfaces
{
    /// <summary>Makes typed ids (ScanTypeId, SourceTypeId, ScanArtifactHitTypeId) from GUIDs.</summary>
    public interface ITypeIdFactory
    {
        T Create<T>(Guid value);

        /// <summary>A new unique id for a record that is not stored in a case.</summary>
        T CreateLegacyId<T>();
    }
}
