namespace Zaldaro.Engine.Common.Search.Legacy.Model
{
    using System.Collections.Generic;
    using Zaldaro.Axiom.Model.Case.Api.Artifacts;
    using Zaldaro.Axiom.Model.Case.Api.Scan;
    using Zaldaro.Manager;
    using Zaldaro.Model.Case;

    /// <summary>
    /// A class that is used by the engine to collect results that are not currently in the database
    /// but will need to be added later. This is different from an <see cref="IHit"/> in that it may
    /// include fragment information and hit source information indicating how a fragment was hit.
    /// </summary>
    public sealed class LegacyScannedHit :
        ScannedHit
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyScannedHit"/> class.
        /// </summary>
        /// <param name="scan">Specifies the <see cref="IScan"/> in which the hit was generated.</param>
        /// <param name="sources">
        /// Specifies an instance of an <see cref="IHitSource"/> that represents what data and evidence
        /// items were used to notify this hit. Only added the database when the hit itself is added.
        /// </param>
        /// <param name="artifactVersion">Specifies the <see cref="IArtifactDefinitionVersion"/> that converted this hit.</param>
        /// <param name="hasDeletedSourceFile">
        /// Specifies whether this source file has been deleted according to the
        /// directory table
        /// </param>
        /// <param name="hitType">
        /// Specifies whether this was an active or deleted hit according to the parameters used
        /// in the scan.
        /// </param>
        public LegacyScannedHit(
            IScan scan,
            IHitSource sources,
            IArtifactDefinitionVersion artifactVersion,
            bool hasDeletedSourceFile,
            HitType hitType)
            : base(
                scan,
                sources,
                artifactVersion,
                new List<IScannedHitFragment>(),
                hasDeletedSourceFile,
                hitType,
                null)
        {
        }
    }
}
