using DiscUtils;
using DiscUtils.Exceptions;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Decryption;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Io.Encryption.Api.Items;
using Zaldaro.Io.Encryption.Api.Statistics;
using Zaldaro.Io.Encryption.Plugins.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Controller
{
    /// <summary>
    /// A Decrypt Device controller manages decryption of an encrypted device and all
    /// attack plugins that support attacking that device.
    /// </summary>
    public sealed class DecryptDeviceController : IDecryptDeviceController
    {
        #region Fields

        private readonly IEncryptionPlugin _aggregatePlugin;
        private readonly IReadOnlyDictionary<IEncryptionTypeInfo, IEncryptionPlugin> _encryptionPlugins;
        private readonly IDiskModelFactory _diskModelFactory;

        #endregion

        #region Constructor

        public DecryptDeviceController(IEncryptionPlugin aggregatePlugin, IReadOnlyCollection<IEncryptionPlugin> encryptionPlugins, IDiskModelFactory diskModelFactory)
        {
            Contract.RequireNotNull(aggregatePlugin, nameof(aggregatePlugin));
            Contract.RequireNotNull(encryptionPlugins, nameof(encryptionPlugins));
            Contract.RequireNotNull(diskModelFactory, nameof(diskModelFactory));

            _aggregatePlugin = aggregatePlugin;
            // ToDictionary throws ArgumentException if two plugins report the same encryption
            // type.
            _encryptionPlugins = encryptionPlugins.ToDictionary(x => x.SupportedEncryptionType, x => x);
            _diskModelFactory = diskModelFactory;

            var encryptionTypes = new List<IEncryptionTypeInfo>(_encryptionPlugins.Keys);

            // NOTE: The None plugin will never be included in the supportedEncryptionTypes
            if (!Equals(_aggregatePlugin.SupportedEncryptionType, NonePlugin.NoneEncryptionType.Instance))
                encryptionTypes.Add(_aggregatePlugin.SupportedEncryptionType);

            // The aggregate plugin's type is listed too, unless it is the None type.
            SupportedEncryptionTypes = encryptionTypes;
        }
        #endregion

        #region Events

        /// <summary>
        /// The controller has started decrypting a device
        /// </summary>
        public event EventHandler<EventArgs> Started;

        /// <summary>
        /// The controller has stopped decrypting a device
        /// </summary>
        public event EventHandler<DecryptDeviceStoppedEventArgs> Stopped;

        /// <summary>
        /// The current decrypt device progress has changed.
        /// </summary>
        public event EventHandler<DecryptDeviceProgressChangedEventArgs> ProgressChanged;

        #endregion

        #region Properties

        public IReadOnlyCollection<IEncryptionTypeInfo> SupportedEncryptionTypes { get; }
        public ISearchDefinition EncryptedSearchDefinition { get; private set; }
        public double Percentage { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Decrypts a device.
        /// </summary>
        /// <param name="encryptedSearchDefinition">The search definition contains source information and decryption context</param>
        /// <param name="decryptedImagePath">Create the decrypted image at the specified file path</param>
        /// <param name="cancellationToken">Cancellation token to support cancellation when decrypting the device.</param>
        /// <returns>Returns the attack results</returns>
        public async Task<IAttackResults> DecryptDevice(ISearchDefinition encryptedSearchDefinition, string decryptedImagePath, CancellationToken cancellationToken)
        {
            DecryptionStatus decryptionStatus = DecryptionStatus.InProgress;
            // Turns the completion ratio into a whole percent, e.g. 0.4567 becomes 46. Progress<T>
            // posts to the context it was created on, so these events can arrive after
            // DecryptDevice returns.
            var currentAttackStaticsProgress = new Progress<IRuntimeAttackStatistics>((currentAttackStastics) =>
            {
                ProgressChanged?.Invoke(this, new DecryptDeviceProgressChangedEventArgs(Math.Round(100 * currentAttackStastics.CompletionRatio, 0)));
            });

            try
            {
                // Exposed only while a decryption runs; the finally block sets it back to null.
                EncryptedSearchDefinition = encryptedSearchDefinition;

                Started?.Invoke(this, EventArgs.Empty);

                ProgressChanged?.Invoke(this, new DecryptDeviceProgressChangedEventArgs(0));

                var results = await DecryptSearchDefinition(encryptedSearchDefinition, decryptedImagePath, currentAttackStaticsProgress, cancellationToken);
                decryptionStatus = DecryptionStatus.Passed;
                return results;
            }
            catch (OperationCanceledException)
            {
                // Cancellation rethrows without the exception; Stopped fires from the finally
                // block with status Canceled.
                decryptionStatus = DecryptionStatus.Canceled;
                throw;
            }
            catch (SourceUnavailableException ex)
            {
                decryptionStatus = DecryptionStatus.Failed;
                // Every failure path wraps the cause in a DecryptionException, so Stopped handlers
                // get one exception type.
                Stopped?.Invoke(this, new DecryptDeviceStoppedEventArgs(decryptionStatus,
                    new DecryptionException(null, string.Empty, ex)));
                throw;
            }
            catch (IOException ex)
            {
                decryptionStatus = DecryptionStatus.Failed;
                Stopped?.Invoke(this, new DecryptDeviceStoppedEventArgs(decryptionStatus,
                    new DecryptionException(null, string.Empty, ex)));
                throw;
            }
            catch (DecryptionException ex)
            {
                decryptionStatus = DecryptionStatus.Failed;
                Stopped?.Invoke(this, new DecryptDeviceStoppedEventArgs(decryptionStatus, ex));
                throw;
            }
            catch (Exception ex)
            {
                decryptionStatus = DecryptionStatus.Failed;
                Stopped?.Invoke(this, new DecryptDeviceStoppedEventArgs(decryptionStatus,
                    new DecryptionException(null, string.Empty, ex)));
                throw;
            }
            finally
            {
                // Failures already raised Stopped with the exception; this avoids raising it
                // twice.
                if (decryptionStatus != DecryptionStatus.Failed)
                    Stopped?.Invoke(this, new DecryptDeviceStoppedEventArgs(decryptionStatus));

                // Progress always ends at 100, even after a failure or cancellation.
                ProgressChanged?.Invoke(this, new DecryptDeviceProgressChangedEventArgs(100));

                EncryptedSearchDefinition = null;
            }
        }

        /// <summary>
        /// Decrypts an item and all plugins associatd with the item.
        /// </summary>
        /// <param name="encryptedSearchDefinition">The encrypted search definition contains the decryption context</param>
        /// <param name="decryptedImagePath">Image path of the decrypted image.</param>
        /// <param name="currentAttackStatisticsProgress">CurrentAttackStatistics progress of percentage of completion updates.</param>
        /// <param name="cancellationToken">cancellation token to support cancellation when decrypting the device.</param>
        /// <returns>Returns a decrypt item results.</returns>
        /// <exception cref="SourceUnavailableException">Thrown when a logical volume info cannot be found with the volume info</exception>
        private async Task<IAttackResults> DecryptSearchDefinition(ISearchDefinition encryptedSearchDefinition, string decryptedImagePath, IProgress<IRuntimeAttackStatistics> currentAttackStatisticsProgress, CancellationToken cancellationToken)
        {
            IDiskModel diskModel = null;
            if (encryptedSearchDefinition.SearchDefinitionType == SearchDefType.Drive)
            {
                diskModel = _diskModelFactory.GetRunningSystem();
            }
            else if (encryptedSearchDefinition.SearchDefinitionType == SearchDefType.Image)
            {
                // Only Drive and Image give a disk model; any other type ends in the exception
                // below.
                diskModel = _diskModelFactory.Create(encryptedSearchDefinition.LocationInfo.ImagePath);
            }

            if (diskModel == null)
            {
                throw new SourceUnavailableException($"Unable to create a disk model for {decryptedImagePath}. Expected either a Drive or Image to decrypt, instead got {encryptedSearchDefinition.SearchDefinitionType}.");
            }


            var encryptionType = encryptedSearchDefinition.DecryptionContext.EncryptionType;

            // Cancellation is checked between the synchronous setup steps, because only Decrypt
            // takes the token.
            cancellationToken.ThrowIfCancellationRequested();

            var encryptedItem = GetEncryptedItem(encryptionType, encryptedSearchDefinition, diskModel);

            cancellationToken.ThrowIfCancellationRequested();

            var decryptionSettings = CreateDecryptionSettings(decryptedImagePath, currentAttackStatisticsProgress);
            var plugin = GetEncryptionPlugin(encryptionType);
            var decryptionContext = encryptedSearchDefinition.DecryptionContext;
            var decrypter = plugin.CreateDecrypter(decryptionContext, decryptionSettings);
            return await decrypter.Decrypt(encryptedItem, cancellationToken);
        }

        private IEncryptionPlugin GetEncryptionPlugin(IEncryptionTypeInfo encryptionType)
        {
            // The aggregate plugin wins over a dictionary entry of the same type.
            if (Equals(_aggregatePlugin.SupportedEncryptionType, encryptionType))
                return _aggregatePlugin;

            if (!_encryptionPlugins.TryGetValue(encryptionType, out var plugin))
                throw new NotSupportedException($"No encryption plugin loaded for encryption type {encryptionType}");

            return plugin;
        }

        private IDecryptionSettings CreateDecryptionSettings(string decryptedImagePath, IProgress<IRuntimeAttackStatistics> currentAttackStaticsProgress)
        {
            // The output folder is passed twice, for both settings that take a folder.
            string decryptedImagePathFolder = Path.GetDirectoryName(decryptedImagePath);
            string decryptedImageFileName = Path.GetFileName(decryptedImagePath);

            return new DecryptionSettings(decryptedImagePathFolder, decryptedImagePathFolder, decryptedImageFileName, currentAttackStaticsProgress);

        }

        private IEncryptedItem GetEncryptedItem(IEncryptionTypeInfo encryptionType, ISearchDefinition encryptedSearchDefinition, IDiskModel diskModel)
        {
            SimpleEncryptedStreamItem encryptedItem;

            // Types that do not support physical devices are opened as a logical volume looked up
            // by VolumeId.
            if (!encryptionType.SupportedUsage.HasFlag(EncryptionItemUsageStyle.PhysicalDevice))
            {
                // default to Logical Volume
                string volumeId = encryptedSearchDefinition.LocationInfo.VolumeId;

                var volumeInfo = diskModel.GetVolumeInfo(volumeId);

                if (volumeInfo == null)
                    throw new SourceUnavailableException("diskModel.GetVolumeInfo(" + volumeId + ") returned null.");

                // Uses the volume's description as the item name, falling back to the volume id
                // when it is empty.
                encryptedItem = new SimpleEncryptedStreamItem(
                                            string.IsNullOrEmpty(volumeInfo.DescName)
                                                    ? volumeId
                                                    : volumeInfo.DescName,
                                            volumeInfo.Content);
            }
            else
            {
                int physDeviceId = encryptedSearchDefinition.LocationInfo.PhysicalDeviceId;
                try
                {
                    var model = diskModel.GetPhysicalDiskModel(physDeviceId);

                    encryptedItem = new SimpleEncryptedStreamItem(
                                            model.SystemId,
                                            model.Content);
                }
                catch (ArgumentException e)
                {
                    // Only ArgumentException is mapped to SourceUnavailableException; other errors
                    // propagate unchanged.
                    throw new SourceUnavailableException($"Unable to get a virtual disk model for physical disk #{physDeviceId}", e);
                }
            }

            if (encryptedSearchDefinition.SearchDefinitionType == SearchDefType.Image)
            {
                string path = encryptedSearchDefinition.LocationInfo.ImagePath;
                // Only image sources carry the image path on the item.
                encryptedItem.Path = path;
            }

            return encryptedItem;
        }
        #endregion
    }
}
