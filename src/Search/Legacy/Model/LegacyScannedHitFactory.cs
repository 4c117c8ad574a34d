/*
 * Builds scanned hits for the legacy search path; each Create call returns a new LegacyScannedHit
 * whose fragment list starts empty.
 */
namespace Zaldaro.Engine.Common.Search.Legacy.Model
{
    using Zaldaro.Axiom.Model.Case.Api.Artifacts;
    using Zaldaro.Axiom.Model.Case.Api.Scan;
    using Zaldaro.Manager;
    using Zaldaro.Model.Case;

    /// <summary>
    /// A <see cref="IScannedHitFactory"/> that returns <see cref="LegacyScannedHit"/>.
    /// </summary>
    public sealed class LegacyScannedHitFactory :
        IScannedHitFactory
    {
        public IScannedHit Create(IScan scan, IHitSource sources, IArtifactDefinitionVersion artifactVersion, bool hasDeletedSourceFile, HitType hitType, IScannedMediaCategory mediaCategory = null)
        {
            // Each call returns a fresh object, so hits made by this factory share no fragment
            // list with one another.
            return new LegacyScannedHit(
                scan,
                sources,
                artifactVersion,
                hasDeletedSourceFile,
                hitType);
        }
    }
}
