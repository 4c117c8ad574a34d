/*
 * Parses a file like ParsedOnlyWorkItem, but with a parser that also receives a carving callback.
 */
using DiscUtils;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Engine.Common.Multithreading.WorkItemParser;
using Zaldaro.Engine.Profiling;
using Zaldaro.Matching.Api;

namespace Zaldaro.Engine.Common.Multithreading
{
    public class ParsedWorkItem : ParsedOnlyWorkItem
    {
        public ParsedWorkItem(IFile file, SearchInformation searchInfo, WorkItemParserChainingCarver.CarvingCallback carvingCallback, IExecutionStopwatchFactory stopwatchFactory, IPatternEngineBuilderFactory patternEngineBuilderFactory)
            : base(file, searchInfo, stopwatchFactory, patternEngineBuilderFactory)
        {
            // Replaces the parse-only parser the base constructor built, so the inherited DoWork
            // runs this one.
            WorkItemParser = new WorkItemParserChainingCarver(file, carvingCallback, stopwatchFactory, patternEngineBuilderFactory);
        }
    }
}
