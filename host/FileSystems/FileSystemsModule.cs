using System.Collections.Generic;
using Autofac;
using DiscUtils;
using DiscUtils.Ufd;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.SearchLocationLoader;
using Zaldaro.Engine.Common.Search.TextExtraction;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Features;
using Zaldaro.Features.AppConfig;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Engine.Host.FileSystems
{
    /// <summary>
    /// Registers the classes and stand-ins of the file-system and location jobs.
    /// </summary>
    public sealed class FileSystemsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // PreserveExistingDefaults keeps a registration made earlier by another module as the
            // default. These only take effect when no such registration exists.
            builder.Register(c => new FeatureManagerFactory().Create()).As<IFeatureManager>().SingleInstance().PreserveExistingDefaults();
            builder.RegisterType<TempFileManager>().As<ITempFileManager>().SingleInstance().PreserveExistingDefaults();
            builder.RegisterType<DiskModelFactory>().As<IDiskModelFactory>().SingleInstance().PreserveExistingDefaults();
            builder.RegisterType<LocationInfoFactory>().As<ILocationInfoFactory>().SingleInstance().PreserveExistingDefaults();
            builder.RegisterType<UfdParser>().As<IUfdParser>().SingleInstance().PreserveExistingDefaults();
            builder.RegisterType<LogicalImageFileSystemFactory>().As<ILogicalImageFileSystemFactory>().SingleInstance().PreserveExistingDefaults();

            // These have no PreserveExistingDefaults, so they become the default even over an
            // earlier registration.
            builder.RegisterType<SymLinkParser>().As<ISymLinkParser>().SingleInstance();
            builder.RegisterType<FileEnumeratorFactory>().As<IFileEnumeratorFactory>().SingleInstance();
            // This is not a single instance, so each resolve creates a new factory.
            builder.RegisterType<FileLoggerHelperFactory>().As<IFileLoggerHelperFactory>();

            builder.RegisterType<ImageUtilities>().As<IImageUtilities>().SingleInstance();

            // The four UFD loaders, then the UFDX loader that hands each UFD it lists to the first of them that
            // can handle it.
            builder.Register(c => new IosPhysicalSearchLocationLoader(c.Resolve<IUfdParser>(), c.Resolve<IDiskModelFactory>(), c.Resolve<ILocationInfoFactory>()))
                .Named<ISearchLocationLoader>("ufd").As<ISearchLocationLoader>();
            builder.Register(c => new AndroidPhysicalUfdSearchLocationLoader(c.Resolve<IUfdParser>(), c.Resolve<IDiskModelFactory>()))
                .Named<ISearchLocationLoader>("ufd").As<ISearchLocationLoader>();
            builder.Register(c =>
                {
                    // The temp-file manager is resolved here, while the component context is
                    // valid, because Autofac does not allow the context to be used later inside
                    // the delegate. The delegate runs each time a directory is needed and creates
                    // a new one per call.
                    var temp = c.Resolve<ITempFileManager>();
                    return new IosLogicalUfdSearchLocationLoader(c.Resolve<IUfdParser>(), c.Resolve<ILogicalImageFileSystemFactory>(),
                        () => temp.CreateDirectory().DirectoryPath, c.Resolve<ILocationInfoFactory>());
                })
                .Named<ISearchLocationLoader>("ufd").As<ISearchLocationLoader>();
            builder.Register(c =>
                {
                    var temp = c.Resolve<ITempFileManager>();
                    return new AndroidLogicalUfdSearchLocationLoader(c.Resolve<IUfdParser>(), c.Resolve<ILogicalImageFileSystemFactory>(),
                        () => temp.CreateDirectory().DirectoryPath);
                })
                .Named<ISearchLocationLoader>("ufd").As<ISearchLocationLoader>();
            // ResolveNamed over IEnumerable yields every "ufd" registration in registration order.
            // The UFDX loader tries them in that order, so moving a registration above changes
            // which loader wins a UFD. The list is built once, when the UFDX loader is resolved.
            builder.Register(c => new UfdxSearchLocationLoader(new List<ISearchLocationLoader>(c.ResolveNamed<IEnumerable<ISearchLocationLoader>>("ufd"))))
                .Named<ISearchLocationLoader>("ufdx").As<ISearchLocationLoader>();

            builder.RegisterType<DatabaseSchemaLogger>().As<IDatabaseSchemaLogger>().SingleInstance();
            builder.RegisterType<TextExtractorProviderFactory>().As<ITextExtractorProviderFactory>().SingleInstance();
        }
    }
}
