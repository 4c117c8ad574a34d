using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Search
{
	/// <summary>
	/// Options to tell the SearchManager how to do its job better
	/// </summary>
	public interface ISearchOptions
	{
		/// <summary>
		/// Read-only options that steer how the search manager runs a scan.
		/// </summary>
		bool ShowSearchStatus { get; }

		bool AppendCase { get; }

		int MaxThreads { get; }

		LogLevel LogLevel { get; }

		/// <summary>
		/// The two video size limits are longs, so values above the int range fit.
		/// </summary>
		long SavedVideoSize { get; }

		long SavedCarvedVideoSize { get; }

		bool DisablePhotoDna { get; }

		bool SaveParsedVideos { get; }

		bool AcquireThumbnails { get; }

		bool SavePictureAttachments { get; }

		bool SearchMobileBackups { get; }
	}
}
