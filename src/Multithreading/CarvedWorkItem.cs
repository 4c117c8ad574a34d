/*
 * Carves artifacts out of one raw buffer of a stream. DoWork reads the buffer itself when none was
 * supplied and skips buffers that are entirely zero. It wraps the rest in a Searchable positioned
 * at the work item's offset and passes it, with the hunt statuses, to the artifact engine's Carve.
 * Time spent preparing the buffer is reported separately from carving. Every path out of DoWork
 * after the read disposes the search stream and returns the buffer to the shared pool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Profiling;
using Zaldaro.Localization;
using Zaldaro.Logging;
using Zaldaro.Matching.Api;

namespace Zaldaro.Engine.Common.Multithreading
{
    public class CarvedWorkItem : WorkItem
    {
        private readonly IReadOnlyCollection<HuntStatusId> _huntStatuses;
        private readonly BufferPool _bufferPool;
        private readonly Stream _stream;
        private readonly long _startOffset;
        private readonly long _offset;
        private readonly long _accessibleLength;
        private readonly IFile _file;
        private readonly IExecutionStopwatchFactory _stopwatchFactory;
        private readonly IPatternEngineBuilderFactory _patternEngineBuilderFactory;
        /// <summary>
        /// Not readonly because DoWork fills it when the constructor received null.
        /// </summary>
        private byte[] _buffer;

        /// <summary>
        /// The buffer may be null. The offset is where the stream is positioned for the Searchable,
        /// while startOffset and accessibleLength are passed through to it unchanged.
        /// </summary>
        public CarvedWorkItem(Stream stream, byte[] buffer, long offset, IFile file, SearchInformation searchInfo,
            BufferPool bufferPool, long startOffset, long accessibleLength, IExecutionStopwatchFactory stopwatchFactory, IPatternEngineBuilderFactory patternEngineBuilderFactory, IReadOnlyCollection<HuntStatusId> huntStatuses) : base(searchInfo)
        {
            _stream = stream;
            _buffer = buffer;
            _startOffset = startOffset;
            _offset = offset;
            _bufferPool = bufferPool;
            _huntStatuses = huntStatuses;
            _accessibleLength = accessibleLength;
            _file = file;
            _stopwatchFactory = stopwatchFactory;
            _patternEngineBuilderFactory = patternEngineBuilderFactory;
        }


        public override string Description
        {
            get
            {
                // Logical searches with a known path show the path, beautified through the file
                // system when one exists; everything else shows only the buffer offset.
                if (SearchInfo.IsLogical && SearchInfo.Path != null)
                {
                    return SearchInfo.FileSystem != null
                        ? string.Format(
                            EngineStrings.IEF_ThreadStatus_Carving,
                            SearchInfo.FileSystem.Beautify(SearchInfo.Path),
                            SearchInfo.BufferOffset)
                        : string.Format(
                            EngineStrings.IEF_ThreadStatus_Carving,
                            SearchInfo.Path,
                            SearchInfo.BufferOffset);
                }

                return string.Format(EngineStrings.IEF_ThreadStatus_CarvingNoPath, SearchInfo.BufferOffset);
            }

        }

        public override void DoWork(IArtifactEngine artifactEngine, IWorkerInformation workerInformation, IPlatformTranslator platformTranslator, ManualResetEvent pauseTrigger, Action<string> updateDescription)
        {
            var stopwatch = _stopwatchFactory.Create();
            stopwatch.Start();

            if (_buffer == null)
            {
                // Reads at most one pool-sized block from BufferOffset. Near the end of the stream
                // the block is shorter: a pool size of 4194304 with 1000 bytes left gives a
                // 1000-byte buffer, which Free later declines to pool because its length differs.
                SearchInfo.Stream.Seek(SearchInfo.BufferOffset, SeekOrigin.Begin);
                var bufferSize = Math.Min(_bufferPool.BufferSize, SearchInfo.Stream.Length - SearchInfo.BufferOffset);
                _buffer = new byte[bufferSize];

                var numRead = SearchInfo.Stream.Read(_buffer, 0, _buffer.Length);

                // A short read is only logged; the unread tail stays zero and is carved as such.
                if (numRead != bufferSize)
                {
                    Logger.Error($"Failed to read complete searchable buffer. Expected length: {bufferSize} Length read: {numRead}");
                }
            }

            try
            {
                if (
                    !PrepareCarvingSearchable(_stream, _buffer, SearchInfo, platformTranslator, out var searchable, out var startIndex))
                {
                    return;
                }

                // Stopped before Carve so the BufferPreparation metric covers only reading and
                // preparing the buffer.
                stopwatch.Stop();
                PerformanceMetrics?.AppendWorkerWork(
                    System.Threading.Thread.CurrentThread.Name,
                    WorkType.BufferPreparation,
                    (long)stopwatch.ElapsedThreadExecutionTimeSpan.TotalMilliseconds);

                artifactEngine.Carve(searchable, _huntStatuses, startIndex, workerInformation, PerformanceMetrics);
            }
            catch (Exception exception)
            {
                // Exceptions from preparation or carving are logged here and do not propagate out
                // of DoWork.
                Logger.Warn("Unhandled exception during carving process", exception);
            }
            finally
            {
                // Runs even on the early return for an all-zero buffer, so the stream and buffer
                // are released on every path.
                CleanUp();
            }
        }

        private bool PrepareCarvingSearchable(Stream stream, byte[] buffer, ISearchInformation searchInfo, IPlatformTranslator platformTranslator, out IEngineSearchable searchable, out int startIndex)
        {
            searchable = null;
            startIndex = 0;

            //We don't want to create searchable if the buffer is only null bytes
            try
            {
                // An empty buffer makes taking the address of its first element throw, which the
                // catch below turns into a false return.
                startIndex = NonNullByteFinder(buffer);

                //The bytes are all null, so we return
                if (startIndex == buffer.Length)
                {
                    return false;
                }

                //Messing around: we do back off a few bytes from the no null byte (offset) we found to allow for unicode
                if (startIndex > 10)
                {
                    // For example, a first non-zero byte at 25 gives a start of 15, and one at 7
                    // clamps to 0, so the start never goes negative.
                    startIndex -= 10;
                }
                else
                {
                    startIndex = 0;
                }

                // Positions the work item's stream at its offset before the Searchable takes it
                // over.
                stream.Seek(_offset, SeekOrigin.Begin);

                var engineSource = new SearchableSource(
                    searchInfo.Path,
                    _file,
                    searchInfo.Type,
                    platformTranslator.ToApiType(searchInfo.Platform),
                    searchInfo.OriginalSource.Value);

                searchable = new Searchable(engineSource, stream, buffer, _startOffset, _offset, _accessibleLength, _patternEngineBuilderFactory);
            }
            catch (Exception exception)
            {
                Logger.Warn("Error occurred while pre-processing a buffer", exception);
                // Any failure here leaves searchable null, and DoWork returns without carving.
                return false;
            }

            return true;
        }

        //Returned integer is the relative index where we found a non null byte
        private unsafe int NonNullByteFinder(byte[] buffer)
        {
            // Scans eight bytes at a time as longs while a whole long still fits, then converts
            // the count of zero longs to a byte index and finishes byte by byte. Example: in a
            // 20-byte buffer whose first non-zero byte is 13, the second long is non-zero, so i is
            // 1, times 8 gives 8, and the byte loop walks 8 to 12 and returns 13. An all-zero
            // buffer returns buffer.Length.
            var i = 0;
            unsafe
            {
                fixed (byte* bytePtr = &buffer[0])
                {
                    var pWord = (long*)bytePtr;
                    while (pWord + 1 <= bytePtr + buffer.Length && *pWord == 0)
                    {
                        pWord++;
                        i++;
                    }

                    i *= 8;
                    for (; i < buffer.Length && bytePtr[i] == 0; ++i)
                    {
                        // Do nothing
                    }
                }
            }
            return i;
        }

        private void CleanUp()
        {
            // Disposes the stream DoWork read the buffer from; _stream, handed to the Searchable,
            // is not disposed here.
            SearchInfo.Stream.Dispose();
            _bufferPool.Free(_buffer);
        }
    }
}
