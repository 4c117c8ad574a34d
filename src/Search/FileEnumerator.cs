using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DiscUtils;
using Zaldaro.Contracts;
using Zaldaro.Localization;
using Zaldaro.Logging;
using Zaldaro.Engine.Common.Utilities;

namespace Zaldaro.Engine.Common.Search
{
	/// <summary>
	/// Walks a filesystem breadth first, collecting files and the folders visited, and can follow
	/// reparse points without looping.
	/// </summary>
	public sealed class FileEnumerator : IFileEnumerator
	{
		public static readonly string DefaultSearchPattern = "*.*";

		private readonly IFileSystem _fileSystem;
		private readonly IFileLoggerHelper _fileLoggerHelper;
		private readonly ILogger _logger;
		private readonly ISymLinkParser _symLinkParser;

		public FileEnumerator(IFileSystem fileSystem, IFileLoggerHelper fileLoggerHelper, ILogger logger,
			ISymLinkParser symLinkParser)
		{
			Contract.RequireNotNull(fileSystem, nameof(fileSystem));
			Contract.RequireNotNull(logger, nameof(logger));
			Contract.RequireNotNull(symLinkParser, nameof(symLinkParser));

			_fileSystem = fileSystem;
			_fileLoggerHelper = fileLoggerHelper;
			_logger = logger;
			_symLinkParser = symLinkParser;
			SearchStatusController = null;
			FollowReparsePoints = false;
		}
		public ISearchStatusController SearchStatusController { get; set; }

		public bool FollowReparsePoints { get; set; }

		public Func<string, bool> ExcludedFilenameFilter { get; set; }

		/// <summary>
		/// Uses "*.*" as the search pattern.
		/// </summary>
		public (List<string>, List<string>) EnumerateFiles(string parentDir, bool recursive, int numFiles)
		{
			return EnumerateFiles(parentDir, recursive, numFiles, DefaultSearchPattern);
		}

		public (List<string>, List<string>) EnumerateFiles(string parentDir, bool recursive, int numFiles, string searchPattern)
		{
			var filesList = new List<string>();
			var folders = new List<string>();

			// Handle the special case where a single file is passed in so we don't do a bunch of extra work in the surrounding folder
			// Always accept a file passed in, even if it's excluded, there are different filters for that
			if (_fileSystem.Root.Name != parentDir && _fileSystem.FileExists(parentDir))
			{
				filesList.Add(parentDir);
				
				_fileLoggerHelper?.LogFiles(_fileSystem.FriendlyName, new[]{parentDir}, "Enumerated",
					CancellationToken.None);
				
				return (folders, filesList);
			}

			// A path that is neither a file nor a directory gives two empty lists.
			if (!_fileSystem.DirectoryExists(parentDir))
			{
				return (folders, filesList);
			}

			SearchStatusController?.UpdateStatusLineTitle(EngineStrings.Files_And_Folders_Found);

			var dirQueue = new List<string> { parentDir };
            
			EnumerateFilesAndFolders(recursive, numFiles, searchPattern, dirQueue, folders, filesList);

			return (folders, filesList);
		}

		private void EnumerateFilesAndFolders(bool recursive, int numFiles, string searchPattern,
			List<string> dirQueue, ICollection<string> folders, List<string> filesList)
		{
			// Cancellation is checked once per folder, so partial results are kept and returned.
			while (dirQueue.Count > 0)
			{
				if (SearchStatusController != null && SearchStatusController.IsSearchCancelled())
				{
					return;
				}

				// so that we don't encounter a mix of forward slashed and back slashes
				// in files' and folders' file paths

				// For EnCase images, the root file system contains the leading slash
				// A folder already reached through a followed reparse point is not read again.
				if (IsListed(folders, dirQueue.First()))
				{
					dirQueue.RemoveAt(0);
					continue;
				}

				folders.Add(dirQueue.First());

				// The TrimEnd is just a fix to prevent "//" in the path, and the RemoveAt(0) is 
				// because it was read directly from the list, and is not the same as a Pop.
				var parent = dirQueue.First().TrimEnd(_fileSystem.FilePathSeparator);
				dirQueue.RemoveAt(0);

				// Returning false drops this folder's contents but leaves it in the folder list.
				if (!TryReRouteSymLink(folders, ref parent))
				{
                    continue;
				}

				EnumerateSingleThreaded(dirQueue, searchPattern, filesList, parent);

				// numFiles is an offset from earlier work, so the status shows a running total
				// across calls.
				SearchStatusController?.UpdateStatusLineValue(filesList.Count + folders.Count + numFiles);

				if (!recursive)
				{
					// Without recursion only the starting folder is read; its subfolders stay
					// queued but unused.
					break;
				}
			}
		}
		
		/// <summary>
		/// A folder counts as listed with or without its leading backslash.
		/// </summary>
		private static bool IsListed(ICollection<string> folders, string path)
		{
			var alternativeFormatting = path.StartsWith("\\") ? path.Substring(1) : "\\" + path;
			return folders.Contains(path) || folders.Contains(alternativeFormatting);
		}

		private void EnumerateSingleThreaded(List<string> dirQueue, string searchPattern, List<string> filesList, string path)
		{
			RetrieveDirectoriesWithinPath(dirQueue, path);
			RetrieveFilesWithinPath(searchPattern, filesList, path);
		}

		/// <summary>
		/// If the current path is a symlink, we will follow it and return the target of the symlink instead.
		/// </summary>
		/// <param name="folders"></param>
		/// <param name="path"></param>
		/// <returns>Returns false if the target of the symlink is already in the list of folders to enumerate.</returns>
		private bool TryReRouteSymLink(ICollection<string> folders, ref string path)
		{
			try
			{
				var attributes = _fileSystem.GetAttributes(path);

				// Reparse points are the way windows handles NTFS symlinks and junctions
				// In certain locations, there can be a loop, where a reparse point points to a parent folder 
				// of the reparse point itself which would lead to an infinite loop.
				// By maintaining a list of where we've already searched, we can avoid this.
				if ((attributes & FileAttributes.ReparsePoint) == 0 || string.IsNullOrWhiteSpace(path))
				{
					return true;
				}

				if (!FollowReparsePoints)
				{
					// Reparse points are skipped when not followed.
					return false;
				} 

				try
				{
					// The first two characters of the parsed target are dropped before it is
					// compared and used.
					path = _symLinkParser.ParseSymkLink(path).Substring(2);

                    // This just means that we are skipping over the symlink because we (or a parent folder) have already been enumerated.
                    if (IsListed(folders, path))
					{
						return false;
					}

					folders.Add(path);
				}
				catch (Exception ex)
				{
					// In certain edge cases, reparse points point to locations that can't be read
					// in this case, just log the error and treat the link as a regular folder
					_logger.Warn("Unable to get target of the reparse point " + path, ex);
				}
			}
			catch (Exception ex)
			{
				// If attributes cannot be read, the folder is still enumerated.
				_logger.Warn("Unable to get attributes for " + path, ex);
			}

			return true;
		}

		private void RetrieveDirectoriesWithinPath(List<string> dirQueue, string path)
		{
			try
			{
				var dirs = _fileSystem.GetDirectories(path);
				// The exclusion filter receives the full directory path.
				dirQueue.AddRange(ExcludedFilenameFilter != null ? dirs.Where(dir => !ExcludedFilenameFilter(dir)) : dirs);
            }
			catch (DirectoryNotFoundException)
			{
				// System Volume Information can cause this primarily if not running as an admin
				// just perform a no op
			}
			catch (Exception ex)
			{
				_logger.Error($"Unable to get the list of directories in {path}", ex);
			}
		}
		private void RetrieveFilesWithinPath(string searchPattern, List<string> filesList, string path)
		{
			try
			{
				var files = _fileSystem.GetFiles(path, searchPattern);
				// Only files that pass the filter are logged and added.
				var filteredFiles = ExcludedFilenameFilter == null ? files.ToList() : files.Where(file => !ExcludedFilenameFilter(file)).ToList();

				_fileLoggerHelper?.LogFiles(_fileSystem.FriendlyName, filteredFiles, "Enumerated",
					CancellationToken.None);

				filesList.AddRange(filteredFiles);
			}
			catch (FileNotFoundException)
			{
				// no-op
			}
			catch (Exception ex)
			{
				_logger.Error($"Unable to get the list of files in {path}", ex);
			}
		}
    }
}
