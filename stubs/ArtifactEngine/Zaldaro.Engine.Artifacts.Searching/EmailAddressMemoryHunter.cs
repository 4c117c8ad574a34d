// Stand-in for Zaldaro.Engine.Artifacts.Searching.EmailAddressMemoryHunter, from an assembly that cannot be had here.
// Searches a memory image (the source's value is its path), through the registered memory feature when there is one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Artifacts.Features.Api.Memory;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class EmailAddressMemoryHunter : IHunter
    {
        private readonly EmailAddressArtifact _artifact;
        private readonly IEngineGatherer _features;

        public EmailAddressMemoryHunter(EmailAddressArtifact artifact, IEngineGatherer features)
        {
            _artifact = artifact ?? throw new ArgumentNullException(nameof(artifact));
            _features = features;
        }

        public PlatformIds Platform => Platforms.Computer;

        public void Register(IRegistrar registrar)
        {
            registrar.RegisterSearchDefinition(this, SearchDefinitionRegistrationTypes.RunOnMemoryBackedImaging);
        }

        public void Hunt(IContext context, CancellationToken cancellationToken)
        {
            var source = context.Searchable.Source;
            var imagePath = source.Value;
            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
            {
                return;
            }

            IMemoryFeature memory = null;
            var features = context.Features ?? _features;
            if (features != null && features.TryGetEngineFeature(out memory))
            {
                memory.RunPlugin(_artifact.Descriptor.Name.FriendlyValue, imagePath, (image, token) => Scan(context, source, image, token), cancellationToken);
                return;
            }

            using (var image = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Scan(context, source, image, cancellationToken);
            }
        }

        private void Scan(IContext context, ISearchableSource source, Stream image, CancellationToken cancellationToken)
        {
            var found = new HashSet<string>(StringComparer.Ordinal);
            foreach (var match in EmailAddressScanner.Scan(image, 0, image.Length, cancellationToken))
            {
                if (found.Add(match.Address))
                {
                    context.PublishHit(_artifact, _artifact.CreateHit(source, match.Address, match.Offset, match.Text), GetType());
                }
            }
        }
    }
}
