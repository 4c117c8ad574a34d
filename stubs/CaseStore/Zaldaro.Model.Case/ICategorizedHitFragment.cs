// Stand-in for Zaldaro.Model.Case.ICategorizedHitFragment, from an assembly that cannot be had here.
// A stored hit's fragment with its categories.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Manager;

namespace Zaldaro.Model.Case
{
    public interface ICategorizedHitFragment : IHitFragment
    {
        IReadOnlyCollection<string> Categories { get; }

        int SortOrder { get; }

        int Precedence { get; }

        string MimeType { get; }

        ICaseAttachmentManager CaseAttachmentManager { get; }
    }
}
