/*
 * Declares a value that holds hit counts per hunter type; AddOrUpdate returns an
 * IArtifactResultsValue rather than void.
 */
using Zaldaro.Engine.Common.SearchDefinitions;
using System;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
	public interface IArtifactResultsValue
	{
		IReadOnlyDictionary<Type, HitCounts> ArtifactResults { get; }

		IArtifactResultsValue AddOrUpdate(Type hunter, HitCounts hits);
	}
}
