// Stand-in for Zaldaro.Jobs.Mem2Json.Mem2JsonJob, from an assembly that cannot be had here.
// Converts memory dumps with the external Mem2Json tool. The tool is not part of this machine: each dump gets a
// failed result and a log file in the output folder that says so, and the job fails.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Logging;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Jobs.Mem2Json
{
    public class Mem2JsonJob : IJob
    {
        private readonly IReadOnlyList<Mem2JsonJobParameters> _dumps;
        private readonly ILogger _logger;

        public Mem2JsonJob(IJobId jobId, IReadOnlyList<Mem2JsonJobParameters> dumps, ILogger logger)
        {
            JobId = jobId ?? throw new ArgumentNullException(nameof(jobId));
            _dumps = dumps ?? throw new ArgumentNullException(nameof(dumps));
            _logger = logger;
        }

        public IJobId JobId { get; }

        /// <summary>One result per dump, filled by Run.</summary>
        public IList<Mem2JsonResult> Results { get; } = new List<Mem2JsonResult>();

        public Task<JobActionStatus> Run(string casePath, CancellationToken cancellationToken)
        {
            Results.Clear();
            foreach (var dump in _dumps)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var watch = Stopwatch.StartNew();
                var outputDirectory = dump.OutputDirectory ?? casePath;
                var name = Path.GetFileNameWithoutExtension(dump.DumpFilePath ?? "memory");
                var logPath = outputDirectory == null ? null : Path.Combine(outputDirectory, name + "_Mem2Json.log");
                string message = File.Exists(dump.DumpFilePath)
                    ? "The Mem2Json tool is not available on this machine; " + dump.DumpFilePath + " was not converted."
                    : "Memory dump not found: " + dump.DumpFilePath;
                if (logPath != null)
                {
                    Directory.CreateDirectory(outputDirectory);
                    File.WriteAllText(logPath, message + Environment.NewLine);
                }

                Results.Add(new Mem2JsonResult
                {
                    DumpFilePath = dump.DumpFilePath,
                    ExecutableDuration = watch.Elapsed,
                    JsonArchivePath = null,
                    LogFilePath = logPath,
                    Success = false
                });
            }

            return Task.FromResult(JobActionStatus.Failed);
        }
    }
}
