// Stand-in for Zaldaro.Jobs.FileCopyJob, from an assembly that cannot be had here.
// A pre-processing job that brings one evidence file (a keychain, a keystore) into a folder of the case,
// where the later steps read it. Only files on this machine's disk can be copied; a file inside an image
// is left to the image's file system and the job fails.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Jobs
{
    public class FileCopyJob : IJob
    {
        private readonly string _sourcePath;
        private readonly bool _insideImage;
        private readonly string _caseSubfolder;

        public FileCopyJob(IJobId jobId, string sourcePath, bool insideImage, string caseSubfolder)
        {
            JobId = jobId ?? throw new ArgumentNullException(nameof(jobId));
            _sourcePath = sourcePath;
            _insideImage = insideImage;
            _caseSubfolder = caseSubfolder;
        }

        public IJobId JobId { get; }

        /// <summary>Where the file was copied to, once the job has completed.</summary>
        public string OutputPath { get; private set; }

        /// <summary>Why the job failed, when it did.</summary>
        public string FailureReason { get; private set; }

        public Task<JobActionStatus> Run(string casePath, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (string.IsNullOrEmpty(casePath))
            {
                throw new ArgumentException("A case folder is needed.", nameof(casePath));
            }

            if (_insideImage)
            {
                FailureReason = "Reading " + _sourcePath + " from inside an image is not supported by this job.";
                return Task.FromResult(JobActionStatus.Failed);
            }

            if (string.IsNullOrEmpty(_sourcePath) || !File.Exists(_sourcePath))
            {
                FailureReason = "File not found: " + _sourcePath;
                return Task.FromResult(JobActionStatus.Failed);
            }

            var folder = Path.Combine(casePath, _caseSubfolder);
            Directory.CreateDirectory(folder);
            OutputPath = Path.Combine(folder, Path.GetFileName(_sourcePath));
            File.Copy(_sourcePath, OutputPath, true);
            return Task.FromResult(JobActionStatus.Completed);
        }
    }
}
