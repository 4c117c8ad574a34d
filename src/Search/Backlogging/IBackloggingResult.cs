/*
 * Declares the outcome of one backlogging run: lists of files and folders, collections of
 * backlogged and skipped entries, and a settable HasError flag.
 */
using System.Collections.Generic;
using DiscUtils;

namespace Zaldaro.Engine.Common.Search.Backlogging
{
	public interface IBackloggingResult
	{
		IReadOnlyList<IFile> Files { get; }

		IReadOnlyList<IDirectory> Folders { get; }

		IReadOnlyCollection<IFileSystemEntry> BackloggedEntries { get; }

		IReadOnlyCollection<IFileSystemEntry> SkippedBackloggedEntries { get; }

		bool HasError { get; set; }
	}
}
