/*
 * Declares a hit tally keyed at two levels: the outer ConcurrentDictionary key pairs an evidence
 * item with a platform, and each inner dictionary maps artifact result keys to result values.
 * AddOrUpdate takes the hit, hit type, hunter type, evidence number, platform and artifact.
 */
using Zaldaro.Engine.Common.SearchDefinitions;
using System.Collections.Concurrent;
using System;
using Zaldaro.Analytics;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Model.Case;
using Zaldaro.Artifacts.Api;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
	public interface IArtifactHits
	{
		ConcurrentDictionary<IArtifactHitsKey, ConcurrentDictionary<IArtifactResultsKey, IArtifactResultsValue>> Hits { get; }

		ConcurrentBag<IArtifactSpecificTelemetry> InstalledApplicationsHits { get; }

		void AddOrUpdate(IFoundHit hit, HitType hitType, Type hunterType, string evidenceNumber, string platform, IArtifact artifact);
	}

	public interface IArtifactHitsKey
	{
		string EvidenceItem { get; }

		string Platform { get; }
	}
}
