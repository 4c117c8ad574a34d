/*
 * Hands each given file system entry to a shared thread work farm as a PathWorkItem, after
 * recording a case source for it. Each entry gets its own SearchInformation, built from the
 * caller's with Path set to that entry.
 */
using System.Collections.Generic;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Engine.Common.Multithreading;
using SearchInformation = Zaldaro.Application.Search.SearchDefinitions.SearchInformation;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class PathSearcher : IPathSearcher
    {
        private readonly IThreadWorkFarm _workFarm;
        private readonly Sources.ICaseSourceWriter _writer;

        public PathSearcher(
            IThreadWorkFarm workFarm,
            Sources.ICaseSourceWriter writer)
        {
            _workFarm = workFarm;
            _writer = writer;
        }

        /// <summary>
        /// Queues nothing when the search runs on an iOS backup file system. Directories and files
        /// get their sources from different writer calls. The source is assigned before the work
        /// item is queued, so the item is created with it in place.
        /// </summary>
        public void SearchPaths(IEnumerable<IFileSystemEntry> paths, ISearchInformation searchInfo)
        {
            // Shouldn't hit any files stored in iOS backups
            if (searchInfo.FileSystem is DiscUtils.IosBackup.IIosBackupFileSystem) return;

            foreach (var fsEntry in paths)
            {
                var path = fsEntry.Path;
                SearchInformation info = new SearchInformation(searchInfo, false)
                {
                    Path = path
                };

                info.CurrentSource = fsEntry.IsDirectory ? _writer.CreateSourceForDirectory(info, path) : _writer.CreateSourceForFile(info, path);

                _workFarm.AddWork(new PathWorkItem(path, info));
            }
        }
    }
}
