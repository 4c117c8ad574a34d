// Stand-in for DiscUtils.Reporting.IDiscUtilsReporter, from an assembly that cannot be had here.
namespace DiscUtils.Reporting
{
    public interface IDiscUtilsReporter
    {
        void ActionStarted(string title);

        void ActionProgress(string value);

        void ActionDetail(string detail);
    }
}
