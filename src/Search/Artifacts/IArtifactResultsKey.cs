/*
 * Declares a comparable key that exposes one artifact, so keys can be ordered.
 */
using Zaldaro.Artifacts.Api;
using System;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
	public interface IArtifactResultsKey : IComparable<IArtifactResultsKey>
	{
		IArtifact Artifact { get; }
	}
}
