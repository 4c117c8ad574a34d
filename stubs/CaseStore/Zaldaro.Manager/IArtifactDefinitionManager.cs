// Stand-in for Zaldaro.Manager.IArtifactDefinitionManager, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public interface IArtifactDefinitionManager
    {
        /// <summary>Records a fragment definition (its priority and data type as their names).</summary>
        IFragmentDefinition AddFragmentDefinition(
            Guid fragmentDefinitionId,
            IArtifactDefinitionVersion artifactVersion,
            string name,
            int sortOrder,
            int precedence,
            FragmentPriority priority,
            DataType dataType);

        bool FragmentCategorizationExists(IFragmentDefinition fragmentDefinition, Guid contentTypeId);

        void InsertFragmentContentType(IFragmentDefinition fragmentDefinition, Guid contentTypeId, string contentType);
    }
}
