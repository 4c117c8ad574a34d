namespace Zaldaro.Engine.Common.Search.Legacy.Model
{
    using Zaldaro.Manager;

    /// <summary>
    /// A <see cref="IScannedHitFactories"/> that simplifies initialization of old version classes.
    /// </summary>
    public sealed class LegacyScannedHitFactories :
        IScannedHitFactories
    {
        /// <summary>
        /// The hit factory can be supplied, while fragment and attachment factories always come
        /// from a new ScannedHitFactories.
        /// </summary>
        private readonly IScannedHitFactory _scannedHitFactory;
        private readonly IScannedHitFragmentFactory _scannedHitFragmentFactory;
        private readonly IScannedAttachmentFactory _scannedAttachmentFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyScannedHitFactories"/> class.
        /// </summary>
        public LegacyScannedHitFactories()
            : this(
                  new ScannedHitFactories().HitFactory)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyScannedHitFactories"/> class.
        /// </summary>
        /// <param name="scannedHitFactory">Specifies the <see cref="IScannedHitFactory"/>.</param>
        public LegacyScannedHitFactories(IScannedHitFactory scannedHitFactory)
        {
            // A null factory is accepted and exposed as is through HitFactory.
            _scannedHitFactory = scannedHitFactory;

            // This is a separate instance from any the caller used to get the hit factory, so
            // fragment and attachment factories are never shared with it.
            IScannedHitFactories factories = new ScannedHitFactories();
            _scannedHitFragmentFactory = factories.FragmentFactory;
            _scannedAttachmentFactory = factories.AttachmentFactory;
        }

        /// <summary>
        /// Gets the <see cref="IScannedHitFactory"/>.
        /// </summary>
        public IScannedHitFactory HitFactory => _scannedHitFactory;

        /// <summary>
        /// Gets the <see cref="IScannedHitFragmentFactory"/>.
        /// </summary>
        public IScannedHitFragmentFactory FragmentFactory => _scannedHitFragmentFactory;

        /// <summary>
        /// Gets the <see cref="IScannedAttachmentFactory"/>.
        /// </summary>
        public IScannedAttachmentFactory AttachmentFactory => _scannedAttachmentFactory;
    }
}
