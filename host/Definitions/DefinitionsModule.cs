using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using DiscUtils;
using DiscUtils.DotNetWrapper;
using DiscUtils.FileSystems.Ntfs;
using DiscUtils.IosBackup;
using DiscUtils.Ufd;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.SearchLocationLoader;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchDefinitions.JsonConverters;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Engine.ImageFileSupport;
using Zaldaro.Features;
using Zaldaro.Features.AppConfig;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Devices.Plugins.Drive.Components;
using Zaldaro.Imager.Filesystems.Configurations.Ntfs.Collect;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Items;
using Zaldaro.Io.Encryption.Plugins.Common;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Engine.Host.Definitions
{
    /// <summary>
    /// Registers the classes and stand-ins of the search and scan definition jobs.
    /// </summary>
    public sealed class DefinitionsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Stand-ins: images, backups, devices, case types and plugins (disk models, locations, UFD parsing and the
            // search-location loaders are the file-system group's).
            builder.Register(_ => new ImageFileExtensionManager()).As<IImageFileExtensionManager>().SingleInstance();
            builder.RegisterType<NtfsFileSystemFactory>().As<INtfsFileSystemFactory>().SingleInstance();
            builder.RegisterType<IosBackupChecker>().As<IIosBackupChecker>().SingleInstance();
            builder.RegisterType<AndroidFileSystemFactory>().As<IAndroidFileSystemFactory>().SingleInstance();
            builder.RegisterType<IosBackupFileSystemFactory>().As<IIosBackupFileSystemFactory>().SingleInstance();
            builder.Register(_ => new LocalDeviceQuerier()).As<IQueryDevices>().SingleInstance();
            builder.RegisterType<DeviceComponentMutator>().As<IDeviceComponentMutator>().SingleInstance();
            builder.Register(_ => new ImageTypeFilter()).As<IImageTypeFilter>().SingleInstance();
            // One shared list of case types: the unset type and one custom type.
            builder.Register(_ => new CaseTypes(new ICaseType[] { new UnsetCaseType(), new CustomCaseType("Fraud", 1) })).As<ICaseTypes>().SingleInstance();
            // Every consumer of IEnumerable<IEncryptionPlugin> receives this same array of two
            // plugins.
            builder.Register(_ => new IEncryptionPlugin[] { new NonePlugin(), new PasswordContainerPlugin() })
                .As<IEnumerable<IEncryptionPlugin>>().SingleInstance();
            builder.RegisterType<CaseQuerierFactory>().As<ICaseQuerierFactory>().SingleInstance();

            // Zaldaro.Engine.Common, joined the way the engine joins them.
            builder.RegisterType<SearchTypeManager>().As<ISearchTypeManager>().SingleInstance();
            builder.RegisterType<SectorLevelSearchDefinitionFactory>().As<ISectorLevelSearchDefinitionFactory>().SingleInstance();
            builder.RegisterType<MobileSearchDefinitionFactory>().As<IMobileSearchDefinitionFactory>().SingleInstance();
            // Registered without SingleInstance, so each resolve builds a new helper, unlike the
            // factories around it.
            builder.RegisterType<FileFolderSearchDefinitionFactoryHelper>().As<IFileFolderSearchDefinitionFactoryHelper>();
            builder.RegisterType<AcquireImagingSearchDefinitionFactory>().As<IAcquireImagingSearchDefinitionFactory>().SingleInstance();
            // Also per resolve; it is not shared between consumers.
            builder.RegisterType<FileFolderSearchDefinitionFactory>().As<IFileFolderSearchDefinitionFactory>();
            builder.RegisterType<SearchDefinitionHelper>().As<ISearchDefinitionHelper>().SingleInstance();
            // Per resolve as well, so no status state is shared between resolves.
            builder.RegisterType<SearchDefinitionStatusUpdater>().As<ISearchDefinitionStatusUpdater>();

            // The image factory takes the engine's two callbacks (error log, sector fallback warning) from its caller.
            builder.RegisterType<ImageSearchDefinitionFactory>().AsSelf();
            // The engine's own factory logs errors and warns when a volume falls back to sector level.
            builder.Register(c => c.Resolve<Func<Action<string, Exception>, Action<ILocationInfo, string>, ImageSearchDefinitionFactory>>()(
                    (message, exception) => Logger.Error(message, exception),
                    (location, message) => Logger.Warn($"{location.FriendlyName}: {message}")))
                .As<IImageSearchDefinitionFactory>();
            // Built anew on each resolve. The plugins and case types it takes are the single
            // instances registered above, so the serializer sees exactly those two plugins and
            // case types.
            builder.Register(c => new ScanDefinitionJsonSerializerSettingsFactory(CliLogger.Instance, c.Resolve<IEnumerable<IEncryptionPlugin>>(),
                c.Resolve<ICaseTypes>(), c.Resolve<ILocationInfoFactory>(), c.Resolve<IFeatureManager>())).As<IScanDefinitionJsonSerializerSettingsFactory>();
        }
    }
}
