/*
 * Declares an internal contract that builds a string identifier for a hit from its artifact,
 * evidence number and deduplication capability.
 */
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Capabilities;
using Zaldaro.Artifacts.Api.Hits;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
	internal interface IDedupingIdentifierGenerator
	{
		string GenerateHitIdentifier(IArtifact artifact, IFoundHit hit, string evidenceNumber, IDeduplicationCapability dedupingCapability);
	}
}
