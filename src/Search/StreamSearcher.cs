/*
 * Reads a stream, or a window of it, in blocks of up to BufferSize bytes and hands each block to a
 * shared thread work farm as a CarvedWorkItem for pattern matching. The input is wrapped in a
 * ThreadSafeRefCountStream, and each block is paired with its own view of that stream and passed
 * on with its byte buffer. Full blocks come from a BufferPool, and progress and cancellation go
 * through SearchStatusController.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Profiling;
using Zaldaro.Logging;
using Zaldaro.Matching.Api;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class StreamSearcher : IStreamSearcher
    {
        /// <summary>
        /// 4194304 bytes is 4 MiB, the size of each read block and of each pooled buffer.
        /// </summary>
        private const int BufferSize = 4194304;

        private readonly ILogger _logger;
        private readonly BufferPool _bufferPool;
        private readonly SearchStatusController _searchStatus;
        private readonly IThreadWorkFarm _workFarm;
        private readonly IExecutionStopwatchFactory _stopwatchFactory;
        private readonly IPatternEngineBuilderFactory _patternEngineBuilderFactory;

        public StreamSearcher(ILogger logger, SearchStatusController searchStatus, IThreadWorkFarm workFarm, IExecutionStopwatchFactory stopwatchFactory, IPatternEngineBuilderFactory patternEngineBuilderFactory, BufferPool bufferPool = null)
        {
            _logger = logger;
            _searchStatus = searchStatus;
            _workFarm = workFarm;
            _bufferPool = bufferPool;
            if (_bufferPool == null)
            {
                // Without an injected pool, one is created holding twice as many buffers as the
                // farm has workers.
                _bufferPool = new BufferPool(_workFarm.NumberOfWorkers * 2, BufferSize, false);
            }
            _stopwatchFactory = stopwatchFactory;
            _patternEngineBuilderFactory = patternEngineBuilderFactory;
        }

        public void SearchStream(Stream stream, IFile file, ISearchInformation searchInfo, IReadOnlyCollection<HuntStatusId> huntStatuses, Ownership ownership = Ownership.Dispose)
        {
            // Searches the whole stream from offset zero.
            SearchStream(stream, file, searchInfo, 0L, stream.Length, huntStatuses, ownership);
        }

        public void SearchStream(Stream stream, IFile file, ISearchInformation searchInfo, long startOffset, long length, IReadOnlyCollection<HuntStatusId> huntStatuses, Ownership ownership)
        {
            // Clamps the window to the bytes that exist past startOffset: stream length 100, start
            // 30 and length 200 give 70. A start beyond the end makes length negative, and the
            // method returns without reading.
            length = Math.Min(stream.Length - startOffset, length);
            if (length < 0L)
            {
                _logger.Warn("length <= 0, stream length = " + stream.Length + " start offset = " + startOffset);
                return;
            }
            
            long offset = startOffset;
            int bytesRead = 0;
            var sparseStream = stream as ThreadSafeRefCountStream;
            // A stream of another type is wrapped, and ownership passes to the wrapper. An
            // existing ThreadSafeRefCountStream gets a new view when ownership is None, so the
            // using block below disposes that view and not the caller's stream.
            if (sparseStream == null)
            {
                sparseStream = new ThreadSafeRefCountStream(stream as SparseStream, ownership);
            }
            else if (ownership == Ownership.None)
            {
                sparseStream = (ThreadSafeRefCountStream) sparseStream.OpenView();
            }
            int count = BufferSize;
            using (sparseStream)
            {
                var remaining = length;
                string initialStatus = "Reading data at offset ";
                if (searchInfo.FileSystem != null && !string.IsNullOrEmpty(searchInfo.Path))
                {
                    initialStatus = "Reading " + searchInfo.FileSystem.Beautify(searchInfo.Path) + " at offset ";
                }

                // Cancellation is checked once per block, so the block in progress is still read
                // and queued.
                while (remaining > 0L && !_searchStatus.IsSearchCancelled())
                {
                    byte[] buffer;
                    // Each block gets its own SearchInformation with a fresh view of the shared
                    // stream, and that view goes to the work item.
                    var searchInformation = new SearchInformation(searchInfo, false)
                    {
                        Stream = sparseStream.OpenView()
                    };
                    // Only the final partial block uses a new array of exactly the right size. A
                    // 10 MiB window reads two pooled 4 MiB buffers, then a 2 MiB array with count
                    // 2097152.
                    if (remaining < BufferSize)
                    {
                        // Safe to convert to int, since remaining is below BufferSize here.
                        count = Convert.ToInt32(remaining);
                        buffer = new byte[count];
                    }
                    else
                    {
                        buffer = _bufferPool.Get();
                    }
                    try
                    {
                        _searchStatus.UpdateSearcherThreadStatus(initialStatus + offset);
                        sparseStream.Seek(offset, SeekOrigin.Begin);
                        bytesRead = sparseStream.Read(buffer, 0, count);
                    }
                    catch (Exception exception)
                    {
                        _logger.Error("Error reading at offset " + offset, exception);

                        // A failed read skips the whole block: offset and remaining move by count,
                        // and the loop goes on to the next block.
                        offset += count;
                        remaining -= count;

                        _bufferPool.Free(buffer);

                        continue;
                    }
                    // A short read is handled like a failed one, so a partly filled buffer is
                    // never searched.
                    if (bytesRead != count)
                    {
                        _logger.Error("Error reading buffer at offset " + offset + " buffer length = " + count + ", bytes read = " + bytesRead);

                        offset += count;
                        remaining -= count;

                        _bufferPool.Free(buffer);

                        continue;
                    }

                    // BufferOffset is recorded before offset advances, so it marks where this
                    // block's bytes start in the stream.
                    searchInformation.BufferOffset = offset;
                    offset += bytesRead;
                    remaining -= bytesRead;
                    
                    _searchStatus.ProgressNumBytesSearched(searchInfo.Type, bytesRead);
                    try
                    {
                        SearchIt(searchInformation.Stream, buffer, file, searchInformation, huntStatuses, startOffset, length);
                    }
                    catch (Exception exception)
                    {
                        _logger.Error("Error searching buffer at offset " + searchInformation.BufferOffset, exception);
                    }
                }
            }
        }

        private void SearchIt(Stream stream, byte[] buffer, IFile file, SearchInformation searchInfo, IReadOnlyCollection<HuntStatusId> huntStatuses, long startOffset, long accessibleLength)
        {
            // The work item receives the buffer, the pool and the bounds of the whole window, not
            // just this block's range.
            var work = new CarvedWorkItem(stream, buffer, searchInfo.BufferOffset, file, searchInfo, _bufferPool, startOffset, accessibleLength, _stopwatchFactory, _patternEngineBuilderFactory, huntStatuses);

            // The status is set before AddWork, so it shows while the block is being handed to the
            // farm.
            _searchStatus.UpdateSearcherThreadStatus("Waiting for data processors");
            _workFarm.AddWork(work);
        }
    }
}
