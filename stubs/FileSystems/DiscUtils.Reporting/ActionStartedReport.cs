// Stand-in for DiscUtils.Reporting.ActionStartedReport, from an assembly that cannot be had here.
// An action (reading a file system, a table...) has started; Report is its title.
namespace DiscUtils.Reporting
{
    public class ActionStartedReport : IDiscUtilsReport
    {
        public ActionStartedReport(string report)
        {
            Report = report;
        }

        public string Report { get; }
    }
}
