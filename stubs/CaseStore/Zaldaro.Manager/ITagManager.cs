// Stand-in for Zaldaro.Manager.ITagManager, from an assembly that cannot be had here.
using System.Drawing;
using Zaldaro.Artifacts.Hits;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface ITagManager
    {
        /// <summary>The case's tag of that name, or null.</summary>
        ITag GetTagByName(ICaseInfo caseInfo, string name);

        /// <summary>Creates the tag, or returns the case's tag of that name if there is one.</summary>
        ITag CreateTagForCase(ICaseInfo caseInfo, string name, string description, Color color, TagType tagType);

        void AddSourceTag(ICaseInfo caseInfo, ISource source, ITag tag);

        void AddHitTag(ICaseInfo caseInfo, ScanArtifactRecord record, ITag tag, bool isSynced);
    }
}
