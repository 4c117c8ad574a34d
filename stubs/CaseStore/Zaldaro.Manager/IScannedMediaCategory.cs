// Stand-in for Zaldaro.Manager.IScannedMediaCategory, from an assembly that cannot be had here.
namespace Zaldaro.Manager
{
    public interface IScannedMediaCategory
    {
        string Category { get; }
    }
}
