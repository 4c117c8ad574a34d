using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DiscUtils;
using DiscUtils.DotNetWrapper;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.ApplicationSettings;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Common.Api.CaseWriting.Helpers;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Artifacts.HitActions;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchDefinitions.Backlogging;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Features;
using Zaldaro.Features.AppConfig;
using Zaldaro.Licensing.Interfaces;
using Zaldaro.Logging;
using Zaldaro.Model.Case;
using Zaldaro.Utilities;
using IefCaseInfo = Zaldaro.Application.Ief.Case.CaseInfo;

namespace Zaldaro.Engine.Host.CaseStore
{
    /// <summary>
    /// The calling engine's part for the case jobs: the scan definition of one case folder, the application
    /// configuration, and the case writer factory made by CaseWriterFactoryFactory, the way the engine joins them.
    /// </summary>
    public sealed class CaseSession : IDisposable
    {
        /// <summary>
        /// Collaborators come from the container; the case-specific state is filled in by Open, so
        /// members other than these three stay null until Open runs.
        /// </summary>
        public CaseSession(ICaseWriterFactoryFactory factoryFactory, INestedContainerManager nestedContainerManager,
            IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator)
        {
            FactoryFactory = factoryFactory;
            NestedContainerManager = nestedContainerManager;
            ScanPlatformTranslator = scanPlatformTranslator;
        }

        public ICaseWriterFactoryFactory FactoryFactory { get; }

        public INestedContainerManager NestedContainerManager { get; }

        public IEngineTranslator<ScanPlatformType, Platform> ScanPlatformTranslator { get; }

        public ScanDefinition ScanDefinition { get; private set; }

        public ApplicationConfiguration Configuration { get; private set; }

        public ScanStateManager ScanStateManager { get; private set; }

        public ICaseWriterFactory Factory { get; private set; }

        /// <summary>
        /// The null logger is passed to every logger slot of the configuration and to the factory,
        /// so nothing a session does is logged.
        /// </summary>
        public ILogger Logger { get; } = Zaldaro.Logging.Logger.Null;

        public string TempFolder { get; private set; }

        /// <summary>Opens (or creates) the case in caseFolder and makes its case writer factory.</summary>
        public ICaseWriterFactory Open(string caseFolder, string caseName, string examiner, bool noCaseWriting = false)
        {
            Directory.CreateDirectory(caseFolder);
            // A fresh folder for each session ("N" gives the GUID as 32 hex digits with no
            // hyphens), so two sessions never share settings files; Dispose deletes it.
            TempFolder = Path.Combine(Path.GetTempPath(), "zaldaro-case-" + Guid.NewGuid().ToString("N"));
            // This must exist before the configuration is built below, because Features writes its
            // settings file into it.
            Directory.CreateDirectory(TempFolder);
            // The case path is split into its parent and its last segment: "cases/c1" run from
            // "/work" gives CasePath "/work/cases" and CaseFolderName "c1".
            var full = Path.GetFullPath(caseFolder);
            ScanDefinition = new ScanDefinition
            {
                CaseInfo = new IefCaseInfo
                {
                    CasePath = Path.GetDirectoryName(full),
                    CaseFolderName = Path.GetFileName(full),
                    CaseNumber = caseName,
                    ExaminerName = examiner,
                    Notes = "case notes of " + caseName,
                },
            };
            // One queue serves both the hit converter factory and the configuration, so hits the
            // converter produces are the ones the configuration hands out.
            var sharedHits = new SharedEngineHitsCollection(new ConcurrentQueue<Zaldaro.Engine.ArtifactProcessing.IEngineHit>());
            // The arguments are positional and must keep the constructor's order; nulls leave
            // those services unset.
            Configuration = new ApplicationConfiguration(
                new SearchApplicationConfig("host", TempFolder, null, null, null, null, null),
                null, null, Logger, new InMemoryApplicationSettings(), new RefusingLicenseManager(), null, null,
                new SourceKeyGenerator(), Features(noCaseWriting), new VersionHelper(), null, null, null, null, null,
                null, new SpecialSourceRepository(), Logger, Logger, Logger, Logger, Logger, null, null, null,
                new List<Zaldaro.Engine.Common.Case.ICaseSummaryWriter>(), null, null, null, null, Zaldaro.Utilities.Monads.Optional.None<string>(),
                new ArtifactVersionCacheFactory(), new SourceHelperFactory(), new FragmentSourceHelperFactory(),
                new CaseHitConverterFactory(sharedHits), sharedHits, new List<string>(), new AncillaryWriter());
            // Nothing here ever cancels this source, and the factory below gets
            // CancellationToken.None.
            ScanStateManager = new ScanStateManager(SearchStatusController.Instance, new CancellationTokenSource());
            Factory = FactoryFactory.Create(Logger, ScanDefinition, Configuration, new ScanContext(DateTime.Now, full),
                ScanPlatformTranslator, null, new IOnArtifactHitFoundActionFactory[0], NestedContainerManager, 1,
                ScanStateManager, CancellationToken.None);
            // The factory is also kept in Factory so Dispose can finish it.
            return Factory;
        }

        /// <summary>
        /// The host's feature settings; with noCaseWriting, a copy in the temporary folder that turns on the
        /// profiling feature under which the case writer factory writes no case.
        /// </summary>
        private IFeatureManager Features(bool noCaseWriting)
        {
            var features = new FeatureManagerFactory().Create();
            if (!noCaseWriting)
            {
                return features;
            }

            // The settings file sits in the temporary folder, so it is removed with that folder
            // when the session is disposed.
            var path = Path.Combine(TempFolder, FeatureManagerFactory.SettingsFileName);
            File.WriteAllText(path, "B2F95514-C194-41BD-B010-3E0F684C970C = on\n");
            return new FileFeatureManager(path);
        }

        /// <summary>The search information of a folder of this machine, searched as a whole.</summary>
        public static SearchInformation FolderSearch(string evidenceFolder, string evidenceNumber, out NativeFileSystem fileSystem)
        {
            // The full path fixes the file system's root, so later changes of the current
            // directory do not move it.
            fileSystem = new NativeFileSystem(Path.GetFullPath(evidenceFolder));
            // Explored sources are keyed by their SourceId.
            var scanInformation = new ScanInformation<ISource>(s => s.SourceId);
            return new SearchInformation(SourceType.Folder, new IFileSystem[] { fileSystem }, scanInformation)
            {
                EvidenceNumber = evidenceNumber,
                InitialSource = Path.GetFullPath(evidenceFolder),
                Platform = Platform.Windows,
            };
        }

        public static LocationInfo FolderLocation(IFileSystem fileSystem, string evidenceFolder)
        {
            return new LocationInfo
            {
                Platform = Platform.Windows,
                FileSystem = fileSystem,
                FriendlyName = Path.GetFileName(Path.GetFullPath(evidenceFolder)),
                CaseSourcePath = Path.GetFullPath(evidenceFolder),
                Type = LocationSelectItemType.Directory,
            };
        }

        /// <summary>
        /// Finishing comes before the temporary folder is deleted, because the configuration points
        /// into that folder. The factory is also finished when a command throws before its own
        /// Finish.
        /// </summary>
        public void Dispose()
        {
            Factory?.Finish();
            // TempFolder is null when Open never ran, and the folder may already be gone.
            if (TempFolder != null && Directory.Exists(TempFolder))
            {
                Directory.Delete(TempFolder, true);
            }
        }
    }
}
