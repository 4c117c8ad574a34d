// Stand-in for Zaldaro.Data.SQLite.HitHashRecord, from an assembly that cannot be had here.
// A stored hit hash.
using Zaldaro.Application.Ief.Api.Settings;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Data.SQLite
{
    internal sealed class HitHashRecord : IHitHash
    {
        public HitHashRecord(string hash, SourceTypeId rootSourceId, ScanArtifactHitTypeId hitId)
        {
            Hash = hash;
            RootSourceId = rootSourceId;
            HitId = hitId;
        }

        public string Hash { get; }

        public SourceTypeId RootSourceId { get; }

        public ScanArtifactHitTypeId HitId { get; }
    }
}
