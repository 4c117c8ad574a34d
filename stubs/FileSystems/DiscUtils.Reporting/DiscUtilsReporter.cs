// Stand-in for DiscUtils.Reporting.DiscUtilsReporter, from an assembly that cannot be had here.
// Hands the disk library's reports on to a progress sink.
using System;

namespace DiscUtils.Reporting
{
    public class DiscUtilsReporter : IDiscUtilsReporter
    {
        private readonly IProgress<IDiscUtilsReport> _progress;

        public DiscUtilsReporter(IProgress<IDiscUtilsReport> progress)
        {
            _progress = progress ?? throw new ArgumentNullException(nameof(progress));
        }

        public void ActionStarted(string title) => _progress.Report(new ActionStartedReport(title));

        public void ActionProgress(string value) => _progress.Report(new ActionProgressReport(value));

        public void ActionDetail(string detail) => _progress.Report(new ActionDetailReport(detail));
    }
}
