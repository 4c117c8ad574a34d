// Stand-in for Zaldaro.Jobs.Decryption.DecryptionJob, from an assembly that cannot be had here.
// The decryption job of the job engine. Decryption itself runs through SourceDecryptionManager and its decryptors;
// this job carries no sources of its own, so running it reports that and fails.
using System;
using System.Threading;
using System.Threading.Tasks;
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
            _updater.Update(null, "No encrypted sources were given to the decryption job.");
            return Task.FromResult(JobActionStatus.Failed);
        }
    }
}
