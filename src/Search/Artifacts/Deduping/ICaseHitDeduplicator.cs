/*
 * Declares a deduplication contract: IsUniqueHit returns a flag with a name, ReloadHitHashes takes
 * a source and file system, RememberHitIfRequired takes one hit, and ClearDedupingCapabilities
 * takes nothing.
 */
using DiscUtils;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Engine.Common.Search.Artifacts.Deduping
{
	public interface ICaseHitDeduplicator
	{
		(bool isUniqueHit, string uniqueHitName) IsUniqueHit(IArtifact artifact, IFoundHit hit, string evidenceName);

		void ReloadHitHashes(ISource initialSource, IFileSystem fileSystem);

		void RememberHitIfRequired(IFoundHit hit);

		void ClearDedupingCapabilities();
	}
}
