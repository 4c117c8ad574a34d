/*
 * Builds search definitions from one evidence source and pairs each with the Id of the imaging
 * definition it came from. Convert chooses a builder by source type. Images are opened through the
 * logical image file system factory, folders get a native file system, and VM image files go to
 * the image search definition factory; any other type yields nothing. Each builder is a lazy
 * iterator, so no file is opened and no path is checked until the result is enumerated, and each
 * enumeration repeats that work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DiscUtils;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Controls.Api;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Utilities.Helpers;
using Zaldaro.Utilities.Helpers.FileRepresentations;

namespace Zaldaro.Engine.Common.Search
{
	internal class EvidenceSourceToSearchDefinitionConverter : IEvidenceSourceToSearchDefinitionConverter
	{
		private readonly ILogicalImageFileSystemFactory _fileSystemFactory;
		private readonly IImageSearchDefinitionFactory _imageSearchDefinitionFactory;

		public EvidenceSourceToSearchDefinitionConverter(
			ILogicalImageFileSystemFactory filesystemFactory, IImageSearchDefinitionFactory imageSearchDefinitionFactory)
		{
			_fileSystemFactory = filesystemFactory;
			_imageSearchDefinitionFactory = imageSearchDefinitionFactory;
		}

		public IEnumerable<Tuple<ISearchDefinition, Guid>> Convert(
			IEvidenceSource evidenceSource, string tempPath, string evidenceNumber, DynamicImagingDefinition imagingDefinition)
		{						
			switch (evidenceSource.Type)
			{
				case EvidenceSourceResultType.EncryptedImage:
				case EvidenceSourceResultType.Image:
					return CreateCloudImageSearch(evidenceSource, tempPath, evidenceNumber, imagingDefinition);

				case EvidenceSourceResultType.Folder:
					return CreateCloudFolderSearch(evidenceSource, evidenceNumber, imagingDefinition);

				case EvidenceSourceResultType.VMImageFile:
					return CreateCloudVMImageFileSearch(evidenceSource, evidenceNumber, tempPath, imagingDefinition);
			}

			return Enumerable.Empty<Tuple<ISearchDefinition, Guid>>();
		}

		private IEnumerable<Tuple<ISearchDefinition, Guid>> CreateCloudImageSearch(
			IEvidenceSource evidenceSource, string tempPath, string evidenceNumber, DynamicImagingDefinition imagingDefinition)
		{
			IFileSystem fileSystem;
			// If the image cannot be opened, or the search path is missing inside it, the iterator
			// ends with no element instead of throwing.
			if (_fileSystemFactory.TryCreate(evidenceSource.FilePath, tempPath, out fileSystem))
			{
				if (fileSystem.Exists(evidenceSource.SearchPathWithinFile))
				{
					var locationInfo = new LocationInfo
					{
						FileSystem = fileSystem,
						Platform = imagingDefinition.Platform,
						FriendlyName = Path.GetFileName(evidenceSource.FilePath),
						EvidenceNumber = evidenceNumber,
						Type = LocationSelectItemType.Image,
						ImagePath = evidenceSource.FilePath
					};
					locationInfo.Path.Add(evidenceSource.SearchPathWithinFile);

					// Image sources are searched with the listed backup and archive kinds as
					// backlog items, while folder and VM image sources both set BacklogItem.None.
					var searchDefinition = new SearchDefinition(SearchDefType.FilesAndFolders)
					{
						LocationInfo = locationInfo,
						UserSelected = true,
						BacklogItems = BacklogItem.IosBackup | BacklogItem.AndroidBackup | BacklogItem.Tar | BacklogItem.CpioGz | BacklogItem.Zip | BacklogItem.Rar | BacklogItem.TarGz | BacklogItem.SevenZip | BacklogItem.GZip | BacklogItem.Cpio
					};

					yield return new Tuple<ISearchDefinition, Guid>(searchDefinition, imagingDefinition.Id);
				}
			}
		}

		private IEnumerable<Tuple<ISearchDefinition, Guid>> CreateCloudFolderSearch(IEvidenceSource evidenceSource, string evidenceNumber, DynamicImagingDefinition imagingDefinition)
		{
			// SearchPathWithinFile is taken relative to FolderPath here; if it is a rooted path,
			// Path.Combine returns it on its own.
			var directoryToIndex = Path.Combine(evidenceSource.FolderPath, evidenceSource.SearchPathWithinFile);
			if (!Directory.Exists(directoryToIndex))
			{
				yield break;
			}

			// The file system is rooted at FolderPath itself, and " (Folder)" is appended to the
			// evidence number to mark the source kind.
			var locationInfo = new LocationInfo
			{
				Platform = imagingDefinition.Platform,
				FriendlyName = evidenceSource.FolderPath,
				Type = LocationSelectItemType.Folder,
				EvidenceNumber = evidenceNumber + " (Folder)",
				FileSystem = new DiscUtils.DotNetWrapper.NativeFileSystem(evidenceSource.FolderPath)
			};
			locationInfo.Path.Add(evidenceSource.SearchPathWithinFile);

			var searchDefinition = new SearchDefinition(SearchDefType.FilesAndFolders)
			{
				LocationInfo = locationInfo,
				UserSelected = true,
				BacklogItems = BacklogItem.None
			};

			yield return new Tuple<ISearchDefinition, Guid>(searchDefinition, imagingDefinition.Id);
		}

		/// <summary>
		/// These are matched as case-insensitive suffixes, so "disk.VMDK" qualifies and a plain
		/// "disk.dd" does not.
		/// </summary>
		private static readonly string[] _supportedVmImages = { ".vhd", ".vmdk", ".image.dd" };

		private IEnumerable<Tuple<ISearchDefinition, Guid>> CreateCloudVMImageFileSearch(
			IEvidenceSource evidenceSource, string evidenceNumber, string tempFolder, DynamicImagingDefinition imagingDefinition)
		{
			var filePath = evidenceSource.FilePath;
			if (!_supportedVmImages.Any(extension => filePath.EndsWith(extension, StringComparison.OrdinalIgnoreCase)))
			{
				yield break;
			}

			// The image is always read as the Windows platform at full search level, from the
			// backslash root, with no search types and a fresh Guid; that Guid is separate from
			// imagingDefinition.Id, which each yielded pair carries.
			var searchDefinitions = _imageSearchDefinitionFactory.CreateSearchDefinitions(
				filePath, tempFolder, Platform.Windows, SearchLevel.Full, new SearchType[] { }, new List<string> { "\\" }, Guid.NewGuid());

			// Numbers each definition the factory returns: with evidence number "E1" and file name
			// "image1.vhd", the first becomes "E1 (image1.vhd)" and the second "E1 (image1.vhd
			// 2)".
			var counter = 1;
			foreach (var searchDefinition in searchDefinitions)
			{
				var fileName = PathHelper.GetFileFromPath(filePath);

				// display image1.vhd only once
				if (counter != 1)
				{
					searchDefinition.LocationInfo.EvidenceNumber = string.Format("{0} ({1} {2})", evidenceNumber, fileName, counter);
				}
				else
				{
					searchDefinition.LocationInfo.EvidenceNumber = evidenceNumber + " (" + fileName + ")";
				}

				counter++;

				// We don't need to include backlog items within an image
				searchDefinition.BacklogItems = BacklogItem.None;
				// BacklogItems is overwritten after the factory has built the definition, so any
				// value the factory set is discarded.
				yield return new Tuple<ISearchDefinition, Guid>(searchDefinition, imagingDefinition.Id);
			}
		}
	}
}
