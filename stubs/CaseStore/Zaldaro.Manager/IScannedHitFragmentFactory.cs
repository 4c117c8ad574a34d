// Stand-in for Zaldaro.Manager.IScannedHitFragmentFactory, from an assembly that cannot be had here.
namespace Zaldaro.Manager
{
    public interface IScannedHitFragmentFactory
    {
        IScannedHitFragment Create(string categoryName, object value, IScannedAttachment attachment);
    }
}
