// Stand-in for Zaldaro.Manager.IScannedHitFactories, from an assembly that cannot be had here.
namespace Zaldaro.Manager
{
    public interface IScannedHitFactories
    {
        IScannedHitFactory HitFactory { get; }

        IScannedHitFragmentFactory FragmentFactory { get; }

        IScannedAttachmentFactory AttachmentFactory { get; }
    }
}
