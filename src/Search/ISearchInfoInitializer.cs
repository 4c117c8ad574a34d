/*
 * Declares one call that assembles a SearchInformation for a search definition. Its inputs are
 * scan and location information, file systems, a hunter search manager, a case writer, a file
 * system provider, disk and volume info, a worker count, a root source writer and a source
 * reloader.
 */
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Io.Filesystems.Api;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Disk;
using Zaldaro.Utilities.Monads;
using System;
using System.Collections.Generic;
using Zaldaro.Matching.Api;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Artifacts.Api.Engine;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISearchInfoInitializer
	{
		/// <summary>
		/// The caller supplies initArtifacts as a callback that takes a search definition and a
		/// file system, so that step is chosen by the caller and is not bound to this interface.
		/// </summary>
		SearchInformation SetupSearchInfo(
			ISearchDefinition searchDef,
			IScanInformation<ISource> scanInfo,
			ILocationInfo locInfo,
			IEnumerable<IFileSystem> fileSystems,
			IHunterSearchManager hunterSearchManager,
			ICaseWriter caseWriter,
			IThreadSafeFileSystemProvider fileSystemProvider,
			IVirtualDisk disk,
			IVolumeInfo volumeInfo,
			int numberOfWorkers,
			ICaseRootSourceWriter rootSourceWriter,
			ISourceReloader sourceReloader,
			Action<ISearchDefinition, IFileSystem> initArtifacts);
	}
}
