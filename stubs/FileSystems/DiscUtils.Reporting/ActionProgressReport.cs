// Stand-in for DiscUtils.Reporting.ActionProgressReport, from an assembly that cannot be had here.
// How far an action has got; Report is the value to show.
namespace DiscUtils.Reporting
{
    public class ActionProgressReport : IDiscUtilsReport
    {
        public ActionProgressReport(string report)
        {
            Report = report;
        }

        public string Report { get; }
    }
}
