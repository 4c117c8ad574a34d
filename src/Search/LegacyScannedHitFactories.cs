/*
 * Gives one IScannedHitFactories object whose hit factory is a LegacyScannedHitFactory. Its
 * fragment and attachment factories come from one new ScannedHitFactories instance, and each
 * property returns the instance chosen in the constructor.
 */
using Zaldaro.Engine.Common.Search.Legacy.Model;
using Zaldaro.Manager;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class LegacyScannedHitFactories : IScannedHitFactories
    {
        private readonly IScannedHitFactory _scannedHitFactory;
        private readonly IScannedHitFragmentFactory _scannedHitFragmentFactory;
        private readonly IScannedAttachmentFactory _scannedAttachmentFactory;
        
        public LegacyScannedHitFactories()
        {
            _scannedHitFactory = new LegacyScannedHitFactory();
            // From this helper instance, only its FragmentFactory and AttachmentFactory are kept.
            var scannedHitFactories = new ScannedHitFactories();
            _scannedHitFragmentFactory = scannedHitFactories.FragmentFactory;
            _scannedAttachmentFactory = scannedHitFactories.AttachmentFactory;
        }

        public IScannedHitFactory HitFactory => _scannedHitFactory;

        public IScannedHitFragmentFactory FragmentFactory => _scannedHitFragmentFactory;

        public IScannedAttachmentFactory AttachmentFactory => _scannedAttachmentFactory;
    }
}
