/*
 * Creates FileEnumerator instances that all share the one symlink parser given to the factory. The
 * shorter Create overloads fill in defaults and delegate to the full one: no status controller,
 * reparse points not followed, and no filename filter.
 */
using System;
using DiscUtils;
using Zaldaro.Logging;
using Zaldaro.Engine.Common.Utilities;

namespace Zaldaro.Engine.Common.Search
{
	public sealed class FileEnumeratorFactory : IFileEnumeratorFactory
	{
		private readonly ISymLinkParser _symLinkParser;

		public FileEnumeratorFactory(ISymLinkParser symLinkParser)
		{
			_symLinkParser = symLinkParser;
		}

		public IFileEnumerator Create(IFileSystem fileSystem, IFileLoggerHelper fileLoggerHelper, ILogger logger)
		{
			return Create(fileSystem, fileLoggerHelper, logger, null);
		}

		public IFileEnumerator Create(IFileSystem fileSystem, IFileLoggerHelper fileLoggerHelper, ILogger logger, ISearchStatusController searchStatus)
		{
			return Create(fileSystem, fileLoggerHelper, logger, searchStatus, false, null);
		}

		public IFileEnumerator Create(IFileSystem fileSystem, IFileLoggerHelper fileLoggerHelper, ILogger logger, ISearchStatusController searchStatus, bool followReparsePoints, Func<string, bool> excludedFilenameFilter)
		{
			// Each call returns a new enumerator with its own settings; a null parser given to the
			// factory fails the enumerator's constructor check here, not when the factory is
			// built.
			return new FileEnumerator(fileSystem, fileLoggerHelper, logger, _symLinkParser)
			{
				SearchStatusController = searchStatus,
				FollowReparsePoints = followReparsePoints,
				ExcludedFilenameFilter = excludedFilenameFilter 
			};
		}
	}
}
