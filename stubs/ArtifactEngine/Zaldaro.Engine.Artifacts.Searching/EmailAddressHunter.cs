// Stand-in for Zaldaro.Engine.Artifacts.Searching.EmailAddressHunter, from an assembly that cannot be had here.
// Parses a whole file: one hit per distinct address, at its first offset.
using System;
using System.Collections.Generic;
using System.Threading;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Artifacts.Api.Properties;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class EmailAddressHunter : IHunter
    {
        private readonly EmailAddressArtifact _artifact;

        public EmailAddressHunter(EmailAddressArtifact artifact)
        {
            _artifact = artifact ?? throw new ArgumentNullException(nameof(artifact));
        }

        public PlatformIds Platform => Platforms.All;

        public void Register(IRegistrar registrar)
        {
            registrar.RegisterGlobal(this);
        }

        public void Hunt(IContext context, CancellationToken cancellationToken)
        {
            var searchable = context.Searchable;
            if (searchable.Stream == null)
            {
                return;
            }

            long length = searchable.AccessibleLength > 0 ? searchable.AccessibleLength : SafeLength(searchable);
            var found = new HashSet<string>(StringComparer.Ordinal);
            foreach (var match in EmailAddressScanner.Scan(searchable.Stream, searchable.StartOffset, length, cancellationToken))
            {
                if (found.Add(match.Address))
                {
                    context.PublishHit(_artifact, _artifact.CreateHit(searchable.Source, match.Address, match.Offset, match.Text), GetType());
                }
            }

            if (found.Count > 0)
            {
                context.AddHuntStatus(HuntStatus.HitsFound);
            }
        }

        private static long SafeLength(IEngineSearchable searchable)
        {
            try
            {
                return searchable.Stream.CanSeek ? searchable.Stream.Length - searchable.StartOffset : long.MaxValue;
            }
            catch (NotSupportedException)
            {
                return long.MaxValue;
            }
        }
    }
}
