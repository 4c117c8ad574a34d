// Stand-in for Zaldaro.Manager.IArtifactDefinitionManager, from an assembly that cannot be had here.
using System;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;

namespace Zaldaro.Manager
{
    public interface IArtifactDefinitionManager
    {
        /// <summary>Records a fragment definition; priority and data type are stored as their text.</summary>
        IFragmentDefinition AddFragmentDefinition(
            Guid fragmentDefinitionId,
            IArtifactDefinitionVersion artifactVersion,
            string name,
            int sortOrder,
            int precedence,
            object priority,
            object dataType);

        bool FragmentCategorizationExists(IFragmentDefinition fragmentDefinition, Guid contentTypeId);

        void InsertFragmentContentType(IFragmentDefinition fragmentDefinition, Guid contentTypeId, string contentType);
    }
}
