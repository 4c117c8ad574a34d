/*
 * Combines work-farm and worker-thread metrics, and adds calls that write search times and metrics
 * to an output path or record stopwatch timings.
 */
using Zaldaro.Engine.Profiling;

namespace Zaldaro.Engine.Common.Search.Profiling.Performance
{
	public interface IPerformanceMetricsManager : IWorkFarmPerformanceMetrics, IWorkerThreadMetrics
	{
		void WriteCaseSearchTimes(string outputPath);

		void WritePerformanceMetrics(string outputPath);

		void AppendSearchThreadSummary(IExecutionStopwatch stopwatch);

		void WriteDecryptingTimes(IExecutionStopwatch stopwatch);
	}
}
