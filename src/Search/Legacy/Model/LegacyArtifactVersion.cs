namespace Zaldaro.Engine.Common.Search.Legacy.Model
{
    using System;
    using Zaldaro.Axiom.Model.Case.Api.Artifacts;

    /// <summary>
    /// A plain in-memory version of <see cref="IArtifactDefinitionVersion"/>.
    /// </summary>
    public class LegacyArtifactVersion :
        IArtifactDefinitionVersion
    {
        /// <summary>
        /// All fields are set once in the constructor; the object is immutable.
        /// </summary>
        private readonly Guid _artifactVersionId;
        private readonly Guid _artifactId;
        private readonly Guid _groupDefinitionId;
        private readonly int _version;
        private readonly string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyArtifactVersion"/> class.
        /// </summary>
        /// <param name="artifactVersionId">Specifies the id of the <see cref="IArtifactDefinitionVersion"/>.</param>
        /// <param name="artifactId">Specifies the id of the <see cref="IArtifactDefinition"/>.</param>
        /// <param name="groupDefinitionId">Specifies the id of the <see cref="IGroupDefinition"/>.</param>
        /// <param name="version">Specifies the version.</param>
        /// <param name="name">Specifies the name.</param>
        public LegacyArtifactVersion(
            Guid artifactVersionId,
            Guid artifactId,
            Guid groupDefinitionId,
            int version,
            string name)
        {
            // Values are stored without validation, so empty Guids or negative versions pass
            // through.
            _artifactVersionId = artifactVersionId;
            _artifactId = artifactId;
            _groupDefinitionId = groupDefinitionId;
            _version = version;
            _name = name;
        }

        /// <summary>
        /// Gets the unique internal database identifier of the artifact definition version. Primarily used by artifact reports
        /// for lightweight comparisons of artifact definition versions. 0 indicates that the artifact definition version is not
        /// present in the database.
        /// </summary>
        public int ArtifactVersionRecordId => 0;

        /// <summary>
        /// Gets the id of the artifact definition version.
        /// </summary>
        public Guid ArtifactDefinitionVersionId => _artifactVersionId;

        /// <summary>
        /// Gets the id of the artifact definition.
        /// </summary>
        public Guid ArtifactDefinitionId => _artifactId;

        /// <summary>
        /// Gets the id of the group definition.
        /// </summary>
        public Guid GroupDefinitionId => _groupDefinitionId;

        /// <summary>
        /// Gets the version number.
        /// </summary>
        public int Version => _version;

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Determines if two <see cref="IArtifactDefinitionVersion"/> objects are equal.
        /// </summary>
        /// <param name="artifactVersion">The second <see cref="IArtifactDefinitionVersion"/> to test.</param>
        /// <returns>true if they are equal, false otherwise.</returns>
        public bool Equals(IArtifactDefinitionVersion artifactVersion)
        {
            // Equality uses only the version id; artifact id, group, version number and name are
            // ignored. A null argument throws.
            return _artifactVersionId == artifactVersion.ArtifactDefinitionVersionId;
        }
    }
}
