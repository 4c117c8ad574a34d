/*
 * Holds a search run's choices for status display, case appending, threading, logging, video size
 * limits, and what media and backups to save or search. Most values are fixed at construction.
 * AppendCase, LogLevel and DisablePhotoDna can be changed afterwards.
 */
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Search
{
    public class SearchOptions : ISearchOptions
    {
        /// <summary>
        /// Defaults: no status display and no appending. MaxThreads is -1, logging is Standard and
        /// both video sizes are 0. Parsed videos are not saved, while thumbnails, picture
        /// attachments and mobile backup searching are on.
        /// </summary>
        public SearchOptions()
            : this(false, false, -1, LogLevel.Standard, 0, 0, false, true, true, true)
        {
        }

        public SearchOptions(
            bool showSearchStatus,
            bool appendCase,
            int maxThreads,
            LogLevel logLevel,
            long savedVideoSize,
            long savedCarvedVideoSize,
            bool savedParsedVideos,
            bool acquireThumbnails,
            bool savePictureAttachments,
            bool searchMobileBackups)
        {
            ShowSearchStatus = showSearchStatus;
            AppendCase = appendCase;
            MaxThreads = maxThreads;
            LogLevel = logLevel;
            SavedVideoSize = savedVideoSize;
            SavedCarvedVideoSize = savedCarvedVideoSize;
            // Not a constructor parameter; every instance starts with it false and only the setter
            // can change it.
            DisablePhotoDna = false;
            SaveParsedVideos = savedParsedVideos;
            AcquireThumbnails = acquireThumbnails;
            SavePictureAttachments = savePictureAttachments;
            SearchMobileBackups = searchMobileBackups;
        }

        public bool ShowSearchStatus { get; }

        public bool AppendCase { get; set; }

        public int MaxThreads { get; }

        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// The private setter is used only by the constructor, so the value is fixed after
        /// construction.
        /// </summary>
        public long SavedVideoSize { get; private set; }

        public long SavedCarvedVideoSize { get; }

        public bool DisablePhotoDna { get; set; }

        public bool SaveParsedVideos { get; }

        public bool AcquireThumbnails { get; }

        public bool SavePictureAttachments { get; }

        public bool SearchMobileBackups { get; }
    }
}
