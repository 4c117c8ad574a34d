/*
 * Extends IPerformanceMetrics with one call that appends worker farm data for a sequence of search
 * definitions.
 */
using Zaldaro.Engine.Common.SearchDefinitions;
using System.Collections.Generic;
using Zaldaro.Engine.Profiling;

namespace Zaldaro.Engine.Common.Search.Profiling.Performance
{
	public interface IWorkFarmPerformanceMetrics : IPerformanceMetrics
	{
		void AppendWorkerFarm(IEnumerable<ISearchDefinition> searchDefinitions);
	}
}
