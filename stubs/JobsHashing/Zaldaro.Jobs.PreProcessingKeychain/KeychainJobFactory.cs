// Stand-in for Zaldaro.Jobs.PreProcessingKeychain.KeychainJobFactory, from an assembly that cannot be had here.
// Makes the iOS keychain job from (keychain path[, file system of the image holding it]): it copies the
// keychain into the case folder's "Keychain" folder.
using System.Linq;
using Zaldaro.Model.Case;
using Zaldaro.Model.JobKeys;

namespace Zaldaro.Jobs.PreProcessingKeychain
{
    public class KeychainJobFactory : IJobFactory
    {
        public IJobTypeKey JobTypeKey { get; } = new KeychainJobKey();

        public bool TryCreate(IUserInfo user, IJobId jobId, out IJob job, IJobParameters args)
        {
            job = null;
            var values = args?.Values;
            var path = values?.OfType<string>().FirstOrDefault();
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // A second value is the file system of the image that holds the keychain.
            var insideImage = values.Count > 1 && values[1] != null;
            job = new FileCopyJob(jobId, path, insideImage, "Keychain");
            return true;
        }
    }
}
