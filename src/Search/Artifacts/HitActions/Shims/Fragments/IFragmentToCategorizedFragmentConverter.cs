/*
 * Declares two contracts that produce categorized hit fragments. The converter maps a whole
 * sequence of fragment descriptors at once, given the definition version, hit id and both hit
 * forms. The factory builds one categorized fragment from a single descriptor, its name, the
 * fragment and the scanned fragment.
 */
using Zaldaro.Artifacts.Api.Fragments;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.TypeId;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Model.Case;
using Zaldaro.Manager;
using Zaldaro.Artifacts.Api.Metadata;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Search.Artifacts.HitActions.Shims.Fragments
{
	public interface IFragmentToCategorizedFragmentConverter
	{
		IEnumerable<ICategorizedHitFragment> Convert(IEnumerable<IFragmentDescriptor> artifactFragments, IArtifactDefinitionVersion artifactDefinitionVersion, ScanArtifactHitTypeId hitId, IFoundHit foundHit, IScannedHit scannedHit);
	}

	public interface IShimCategorizedHitFragmentFactory
	{
		ICategorizedHitFragment Create(IArtifactDefinitionVersion artifactDefinitionVersion, ScanArtifactHitTypeId hitId, IFragmentDescriptor fragmentDescriptor, IFragmentName fragmentName, IFragment fragment, IScannedHitFragment scannedFragment);
	}
}
