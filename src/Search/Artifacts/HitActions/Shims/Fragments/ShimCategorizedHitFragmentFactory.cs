/*
 * Creates ShimCategorizedHitFragment objects that all share the one case attachment manager given
 * to the constructor. Create adds only that manager and passes its other arguments through,
 * putting the hit id ahead of the definition version.
 */
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.Shims.Fragments
{
    internal sealed class ShimCategorizedHitFragmentFactory : IShimCategorizedHitFragmentFactory
    {
        /// <summary>
        /// Checked for null once here; every fragment made by Create gets this same instance.
        /// </summary>
        private readonly ICaseAttachmentManager _caseAttachmentManager;

        public ShimCategorizedHitFragmentFactory(ICaseAttachmentManager caseAttachmentManager)
        {
            Contract.RequireNotNull(caseAttachmentManager, nameof(caseAttachmentManager));

            _caseAttachmentManager = caseAttachmentManager;
        }

        public ICategorizedHitFragment Create(
            IArtifactDefinitionVersion artifactDefinitionVersion,
            ScanArtifactHitTypeId hitId,
            IFragmentDescriptor fragmentDescriptor,
            IFragmentName fragmentName,
            Zaldaro.Artifacts.Api.Fragments.IFragment fragment,
            IScannedHitFragment scannedFragment)
        {
            // The arguments are reordered here: the hit id comes before the artifact definition
            // version, unlike the order in which Create receives them.
            return new ShimCategorizedHitFragment(
                _caseAttachmentManager,
                hitId,
                artifactDefinitionVersion,
                fragmentDescriptor,
                fragmentName,
                fragment,
                scannedFragment);
        }
    }
}
