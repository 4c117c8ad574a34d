/*
 * Declares a per-capability hit store. RememberHitIfRequired and CheckForDuplicate each take one
 * found hit, Clear takes nothing, and ReloadFromExistingSources takes sources, attributes grouped
 * by source type, and a file system.
 */
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Model.Case;
using DiscUtils;
using System.Linq;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
	public interface IEngineDedupingCapability
	{
		void RememberHitIfRequired(IFoundHit foundHit);

		bool CheckForDuplicate(IFoundHit hit);

		void Clear();

		void ReloadFromExistingSources(IEnumerable<ISource> sources, ILookup<SourceTypeId, ISourceAttribute> sourceAttrLookup, IFileSystem fileSystem);
	}
}
