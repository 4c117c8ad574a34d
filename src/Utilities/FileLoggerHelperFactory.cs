/*
 * Chooses between a real file logger helper and a no-op helper, depending on a feature flag. The
 * constructor picks the enumeration logger once and registers it by name with Logger, so later
 * factories reuse the same logger instead of opening another file. Create reads the flag again
 * each time it is called.
 */
using System;
using Zaldaro.Contracts;
using Zaldaro.Features;
using Zaldaro.Logging;
using Zaldaro.Logging.Log4net;
using System.IO;

namespace Zaldaro.Engine.Common.Utilities
{
    public sealed class FileLoggerHelperFactory : IFileLoggerHelperFactory
    {
        /// <summary>
        /// A null entry from the feature manager counts as disabled, both here and in Create.
        /// </summary>
        private static readonly Guid FILE_LOGGER_FEATURE =
            new Guid("{8F6B3012-1F4D-4DBE-BF37-238783584FEC}");

        private const string EnumeratedFilesLoggerName = "enumerated_files";

        private readonly IFeatureManager _featureManager;

        public FileLoggerHelperFactory(IFeatureManager featureManager)
        {
            Contract.RequireNotNull(featureManager, nameof(featureManager));

            _featureManager = featureManager;
            if(_featureManager[FILE_LOGGER_FEATURE] != null && _featureManager[FILE_LOGGER_FEATURE].Enabled)
            {
                var enumeratedFilesLogger = Logger.GetNamedLogger(EnumeratedFilesLoggerName);
                if (enumeratedFilesLogger == null)
                {
                    // The log file goes in the working directory as it is when the first factory
                    // with the feature on is constructed.
                    enumeratedFilesLogger = new GenericLogger(Path.Combine(Directory.GetCurrentDirectory(),"enumerated_files.log"), "enumerated files");
                    Logger.AddNamedLogger(EnumeratedFilesLoggerName, enumeratedFilesLogger);
                }

                EnumerationLogger = enumeratedFilesLogger;
            }
            else
            {
                EnumerationLogger = Logger.Null;
            }
        }

        public ILogger EnumerationLogger { get; }

        public IFileLoggerHelper Create()
        {
            // EnumerationLogger was fixed in the constructor, so the helper gets whatever logger
            // was chosen then.
            if (_featureManager[FILE_LOGGER_FEATURE] != null && _featureManager[FILE_LOGGER_FEATURE].Enabled)
            {
                return new FileLoggerHelper(EnumerationLogger);
            }
            else
            {
                return new NullFileLoggerHelper();
            }
        }
    }
}
