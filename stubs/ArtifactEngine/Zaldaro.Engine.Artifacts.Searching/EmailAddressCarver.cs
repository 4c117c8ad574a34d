// Stand-in for Zaldaro.Engine.Artifacts.Searching.EmailAddressCarver, from an assembly that cannot be had here.
// Carves a buffer: every address found from the context's start index, at its offset in the stream.
using System;
using System.Threading;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class EmailAddressCarver : ICarvedHunter
    {
        private readonly EmailAddressArtifact _artifact;

        public EmailAddressCarver(EmailAddressArtifact artifact)
        {
            _artifact = artifact ?? throw new ArgumentNullException(nameof(artifact));
        }

        public PlatformIds Platform => Platforms.All;

        public void Register(IRegistrar registrar)
        {
            registrar.RegisterCarver(this);
        }

        public void Hunt(IContext context, CancellationToken cancellationToken)
        {
            var searchable = context.Searchable;
            var buffer = searchable.Buffer;
            if (buffer == null)
            {
                return;
            }

            int start = Math.Max(0, context.BufferStartIndex);
            foreach (var match in EmailAddressScanner.Scan(buffer, start, buffer.Length - start))
            {
                cancellationToken.ThrowIfCancellationRequested();
                long offset = searchable.Offset + match.Offset;
                context.PublishHit(_artifact, _artifact.CreateHit(searchable.Source, match.Address, offset, match.Text), GetType());
            }
        }
    }
}
