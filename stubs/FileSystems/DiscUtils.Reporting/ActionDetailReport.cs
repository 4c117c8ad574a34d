// Stand-in for DiscUtils.Reporting.ActionDetailReport, from an assembly that cannot be had here.
// A detail of what an action is doing.
namespace DiscUtils.Reporting
{
    public class ActionDetailReport : IDiscUtilsReport
    {
        public ActionDetailReport(string report)
        {
            Report = report;
        }

        public string Report { get; }
    }
}
