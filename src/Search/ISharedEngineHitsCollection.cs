/*
 * Extends ISharedHitsCollection with an IProducerConsumerCollection of engine hits, a collection
 * type meant for concurrent adding and taking.
 */
using System.Collections.Concurrent;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Engine.ArtifactProcessing;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISharedEngineHitsCollection : ISharedHitsCollection
	{
		IProducerConsumerCollection<IEngineHit> SharedHitsCollection { get; }
	}
}
