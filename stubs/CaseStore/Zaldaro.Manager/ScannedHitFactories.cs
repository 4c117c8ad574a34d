// Stand-in for Zaldaro.Manager.ScannedHitFactories, from an assembly that cannot be had here.
// The plain factories of scanned hits, fragments and attachments.
using System;
using System.IO;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Model.Case;

namespace Zaldaro.Manager
{
    public class ScannedHitFactories : IScannedHitFactories
    {
        public IScannedHitFactory HitFactory { get; } = new HitFactoryImpl();

        public IScannedHitFragmentFactory FragmentFactory { get; } = new FragmentFactoryImpl();

        public IScannedAttachmentFactory AttachmentFactory { get; } = new AttachmentFactoryImpl();

        private sealed class HitFactoryImpl : IScannedHitFactory
        {
            public IScannedHit Create(IScan scan, IHitSource sources, IArtifactDefinitionVersion artifactVersion, bool hasDeletedSourceFile, HitType hitType, IScannedMediaCategory mediaCategory = null)
            {
                return new ScannedHit(scan, sources, artifactVersion, null, hasDeletedSourceFile, hitType, mediaCategory);
            }
        }

        private sealed class FragmentFactoryImpl : IScannedHitFragmentFactory
        {
            public IScannedHitFragment Create(string categoryName, object value, IScannedAttachment attachment)
            {
                return new Fragment(categoryName, value, attachment);
            }
        }

        private sealed class AttachmentFactoryImpl : IScannedAttachmentFactory
        {
            public IScannedAttachment Create(byte[] content, string mimeType)
            {
                return new Attachment(content ?? throw new ArgumentNullException(nameof(content)), mimeType);
            }
        }

        private sealed class Fragment : IScannedHitFragment
        {
            public Fragment(string categoryName, object value, IScannedAttachment attachment)
            {
                CategoryName = categoryName;
                Value = value;
                CaseAttachment = attachment;
            }

            public string CategoryName { get; }

            public object Value { get; }

            public IScannedAttachment CaseAttachment { get; }
        }

        private sealed class Attachment : IScannedAttachment
        {
            private readonly byte[] _content;

            public Attachment(byte[] content, string mimeType)
            {
                _content = content;
                MimeType = mimeType;
            }

            public string MimeType { get; }

            public Stream GetContentAsStream()
            {
                return new MemoryStream(_content, false);
            }
        }
    }
}
