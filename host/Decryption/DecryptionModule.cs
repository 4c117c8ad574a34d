using System.Collections.Generic;
using Autofac;
using DiscUtils;
using DiscUtils.IosBackup;
using Zaldaro.Engine.Common.Controller;
using Zaldaro.Engine.Common.Decryption;
using Zaldaro.Engine.Common.Decryption.FileBasedEncryption;
using Zaldaro.Engine.Common.Decryption.IosBackup;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Acquisition;
using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Imager.Imaging;
using Zaldaro.Imager.Imaging.Settings;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Items;
using Zaldaro.Io.Encryption.Plugins.Common;
using Zaldaro.Io.FileBasedEncryption.Api;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Host.Decryption
{
    /// <summary>
    /// Registers the classes and stand-ins of the decryption and acquisition jobs: the source decryption
    /// manager with its two decryptors, the full-volume decrypt controller over the password-container plugin, the
    /// decryption job factory, and the imaging chain over the imager stand-in.
    /// </summary>
    public sealed class DecryptionModule : Module
    {
        /// <summary>
        /// None of the decryption registrations below is a single instance except the status
        /// updater, so each resolve builds new objects.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // Decryption.
            builder.Register(c => new FbeDecryptController(new IFbeEncryptionPlugin[] { new PasswordContainerFbePlugin() }))
                .AsSelf();
            // Each resolve builds a new manager that holds both the file-based decryptor and the
            // iOS backup decryptor.
            builder.Register(c =>
            {
                var manager = new SourceDecryptionManager();
                // The FBE controller is resolved through the container, so it is the one
                // registered above.
                manager.Register(new FbeSourceDecryptor(CliLogger.Instance, c.Resolve<FbeDecryptController>()));
                manager.Register(new IosBackupSourceDecryptor(CliLogger.Instance, new PasswordContainerIosBackupPlugin(),
                    new IosBackupFileSystemFactory()));
                return manager;
            }).As<ISourceDecryptionManager>();
            builder.Register(c => new DecryptDeviceController(new NonePlugin(),
                    new List<IEncryptionPlugin> { new PasswordContainerPlugin() }, new DiskModelFactory()))
                .AsSelf();
            // This is a single instance so that DecryptionJobFactory and every command resolving
            // the updater share one object and one set of event handlers.
            builder.RegisterType<SearchDefinitionStatusUpdater>().AsSelf().SingleInstance();
            builder.Register(c => new DecryptionJobFactory(c.Resolve<SearchDefinitionStatusUpdater>())).AsSelf();

            // Acquisition: a device is a file or folder of this machine.
            builder.Register(c => new DeviceImagingSettingsProvider()).AsSelf().SingleInstance();
            // The one settings provider instance is shared by ImagingController and
            // SearchEngineDeviceImagingSettingsProvider, so both read the same settings.
            builder.Register(c => new SearchEngineImagingController(
                    new DeviceImagerExceptionHandler(CliLogger.Instance),
                    new ImagingController(c.Resolve<DeviceImagingSettingsProvider>()),
                    new SearchEngineDeviceImagingSettingsProvider(c.Resolve<DeviceImagingSettingsProvider>()),
                    CliLogger.Instance,
                    new ImagingFinalizedHandler(),
                    new ImagingOptionChangedTriggerSource(),
                    new DeviceImagerRunnerFactory()))
                .As<ISearchEngineImagingController>();
        }
    }
}
