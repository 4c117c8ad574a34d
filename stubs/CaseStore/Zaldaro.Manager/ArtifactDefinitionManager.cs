// Stand-in for Zaldaro.Manager.ArtifactDefinitionManager, from an assembly that cannot be had here.
// Fragment definitions of artifact versions and their content types, in SQLite.
using System;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Model.Case;
using Zaldaro.Data.SQLite;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class ArtifactDefinitionManager : IArtifactDefinitionManager
    {
        private readonly DataStoreSQLite _store;

        public ArtifactDefinitionManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public IFragmentDefinition AddFragmentDefinition(Guid fragmentDefinitionId, IArtifactDefinitionVersion artifactVersion, string name, int sortOrder, int precedence, FragmentPriority priority, DataType dataType)
        {
            if (artifactVersion == null)
            {
                throw new ArgumentNullException(nameof(artifactVersion));
            }
            _store.Execute(
                "INSERT OR REPLACE INTO fragment_definition (fragment_definition_id, artifact_version_id, name, sort_order, precedence, priority, data_type) VALUES (@id, @version, @name, @sort, @precedence, @priority, @type)",
                ("@id", Text(fragmentDefinitionId)),
                ("@version", Text(artifactVersion.ArtifactDefinitionVersionId)),
                ("@name", name),
                ("@sort", sortOrder),
                ("@precedence", precedence),
                ("@priority", priority.ToString()),
                ("@type", Convert.ToString(dataType)));
            return new FragmentDefinitionRecord(fragmentDefinitionId, artifactVersion.ArtifactDefinitionVersionId, name);
        }

        public bool FragmentCategorizationExists(IFragmentDefinition fragmentDefinition, Guid contentTypeId)
        {
            return _store.Scalar(
                "SELECT 1 FROM fragment_content_type WHERE fragment_definition_id = @id AND content_type_id = @type",
                ("@id", Text(fragmentDefinition.FragmentDefinitionId)), ("@type", Text(contentTypeId))) != null;
        }

        public void InsertFragmentContentType(IFragmentDefinition fragmentDefinition, Guid contentTypeId, string contentType)
        {
            _store.Execute(
                "INSERT OR REPLACE INTO fragment_content_type (fragment_definition_id, content_type_id, content_type) VALUES (@id, @type, @name)",
                ("@id", Text(fragmentDefinition.FragmentDefinitionId)), ("@type", Text(contentTypeId)), ("@name", contentType));
        }
    }
}
