// Stand-in for Zaldaro.Engine.Artifacts.Searching.PictureHunter, from an assembly that cannot be had here.
// Parses a picture file (registered by the picture extensions): one hit with the file's whole content.
using System;
using System.IO;
using System.Threading;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Artifacts.Api.Properties;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class PictureHunter : IHunter
    {
        private static readonly string[] Extensions = { ".bmp", ".gif", ".jpeg", ".jpg", ".png" };

        private readonly PictureArtifact _artifact;

        public PictureHunter(PictureArtifact artifact)
        {
            _artifact = artifact ?? throw new ArgumentNullException(nameof(artifact));
        }

        public PlatformIds Platform => Platforms.All;

        public void Register(IRegistrar registrar)
        {
            foreach (var extension in Extensions)
            {
                registrar.RegisterFileExtension(this, extension);
            }
        }

        public void Hunt(IContext context, CancellationToken cancellationToken)
        {
            var searchable = context.Searchable;
            if (searchable.Stream == null)
            {
                return;
            }

            var content = new MemoryStream();
            if (searchable.Stream.CanSeek)
            {
                searchable.Stream.Seek(searchable.StartOffset, SeekOrigin.Begin);
            }
            searchable.Stream.CopyTo(content);
            context.PublishHit(_artifact, _artifact.CreateHit(searchable.Source, content.ToArray()), GetType());
            context.AddHuntStatus(HuntStatus.HitsFound);
        }
    }
}
