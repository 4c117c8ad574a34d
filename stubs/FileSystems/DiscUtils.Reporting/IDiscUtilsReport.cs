// Stand-in for DiscUtils.Reporting.IDiscUtilsReport, from an assembly that cannot be had here.
namespace DiscUtils.Reporting
{
    public interface IDiscUtilsReport
    {
        /// <summary>The text reported.</summary>
        string Report { get; }
    }
}
