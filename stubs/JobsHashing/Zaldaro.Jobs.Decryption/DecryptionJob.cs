// Stand-in for Zaldaro.Jobs.Decryption.DecryptionJob, from an assembly that cannot be had here.
// The decryption job of the job engine. Decryption itself runs through SourceDecryptionManager and its decryptors;
// this job looks through the case at the path it is given for encrypted sources (password containers), reports each
// through its updater, and completes when it found any.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Io.Encryption.Plugins.Common;
using Zaldaro.Model.Case;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Jobs.Decryption
{
    public class DecryptionJob : IJob
    {
        private readonly UpdaterWrapper _updater;

        public DecryptionJob(IJobId jobId, IUserInfo user, UpdaterWrapper updater)
        {
            JobId = jobId ?? throw new ArgumentNullException(nameof(jobId));
            User = user;
            _updater = updater ?? throw new ArgumentNullException(nameof(updater));
        }

        public IJobId JobId { get; }

        public IUserInfo User { get; }

        public Task<JobActionStatus> Run(string casePath, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (!Directory.Exists(casePath))
            {
                _updater.Update(null, "Case folder not found: " + casePath);
                return Task.FromResult(JobActionStatus.Failed);
            }

            var found = 0;
            foreach (var file in Directory.GetFiles(casePath, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                cancellationToken.ThrowIfCancellationRequested();
                using (var stream = File.OpenRead(file))
                {
                    if (PasswordContainerFormat.ReadHeader(stream) == null)
                        continue;
                }
                found++;
                _updater.Update(null, "Encrypted source: " + file.Substring(casePath.TrimEnd(Path.DirectorySeparatorChar).Length + 1));
            }

            if (found == 0)
                _updater.Update(null, "No encrypted sources in the case.");
            return Task.FromResult(found > 0 ? JobActionStatus.Completed : JobActionStatus.Failed);
        }
    }
}
