// Stand-in for Zaldaro.Image.Categorization.Core.MediaHitHashProviderFactoryFactory, from an assembly that cannot be had here.
// Hash providers for picture hits: every artifact with a media capability is supported, and its hits are hashed with
// MD5 (PhotoDNA is licensed technology that is not available here, so the flag only gets recorded).
using System;
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Image.Categorization.Hits.New.HashProviders;
using Zaldaro.Logging;
using Zaldaro.Model.Case;

namespace Zaldaro.Image.Categorization.Core
{
    public class MediaHitHashProviderFactoryFactory : IHitHashProviderFactoryFactory
    {
        private readonly MediaFragmentContentStreamProvider _contentStreamProvider;
        private readonly FragmentHashValueExtractor _hashValueExtractor;
        private readonly ILogger _logger;

        public MediaHitHashProviderFactoryFactory(
            MediaFragmentContentStreamProvider contentStreamProvider,
            FragmentHashValueExtractor hashValueExtractor,
            bool isPhotoDnaEnabled,
            ILogger logger)
        {
            _contentStreamProvider = contentStreamProvider ?? throw new ArgumentNullException(nameof(contentStreamProvider));
            _hashValueExtractor = hashValueExtractor ?? throw new ArgumentNullException(nameof(hashValueExtractor));
            IsPhotoDnaEnabled = isPhotoDnaEnabled;
            _logger = logger;
        }

        public bool IsPhotoDnaEnabled { get; }

        public bool IsSchemaSupported(IMediaCapability mediaCapability)
        {
            return mediaCapability != null;
        }

        public IHitHashProviderFactory CreateFactoryForSchema(IArtifactSchema schema, IMediaCapability mediaCapability)
        {
            return new MediaHitHashProviderFactory(_contentStreamProvider, _hashValueExtractor);
        }
    }
}
