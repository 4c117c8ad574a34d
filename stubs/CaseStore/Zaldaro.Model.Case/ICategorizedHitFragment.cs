// Stand-in for Zaldaro.Model.Case.ICategorizedHitFragment, from an assembly that cannot be had here.
// A stored hit's fragment with its categories.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Manager;

namespace Zaldaro.Model.Case
{
    public interface ICategorizedHitFragment : IHitFragment
    {
        ScanArtifactHitTypeId HitId { get; }

        bool IsNull { get; }

        Guid ArtifactDefinitionId { get; }

        Guid ArtifactDefinitionVersionId { get; }

        DataType DataType { get; }

        IReadOnlyCollection<string> Categories { get; }

        string Name { get; }

        int SortOrder { get; }

        int Precedence { get; }

        string MimeType { get; }

        ICaseAttachmentManager CaseAttachmentManager { get; }

        T GetValue<T>();

        bool TryGetValue<T>(out T value);
    }
}
