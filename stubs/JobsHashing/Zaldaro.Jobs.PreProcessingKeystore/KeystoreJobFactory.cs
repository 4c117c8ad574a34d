// Stand-in for Zaldaro.Jobs.PreProcessingKeystore.KeystoreJobFactory, from an assembly that cannot be had here.
// Makes the Android keystore job from a KeystoreJobArgs: it copies the keystore into the case folder's "Keystore" folder.
using System.Linq;
using Zaldaro.Logging;
using Zaldaro.Model.Case;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs.PreProcessingKeystore
{
    public class KeystoreJobFactory : IJobFactory
    {
        private readonly ILogger _logger;

        public KeystoreJobFactory(ILogger logger)
        {
            _logger = logger;
        }

        public IJobTypeKey JobTypeKey { get; } = new KeystoreJobKey();

        public bool TryCreate(IUserInfo user, IJobId jobId, out IJob job, IJobParameters args)
        {
            job = null;
            var keystoreArgs = args?.Values.OfType<KeystoreJobArgs>().FirstOrDefault();
            if (keystoreArgs == null || string.IsNullOrEmpty(keystoreArgs.KeystorePath))
            {
                return false;
            }

            job = new FileCopyJob(jobId, keystoreArgs.KeystorePath, keystoreArgs.FileSystem != null, "Keystore");
            return true;
        }
    }
}
