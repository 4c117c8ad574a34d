// Stand-in for Zaldaro.Io.Encryption.Api.Items.SimpleEncryptedStreamItem, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;
using Zaldaro.Io.FileBasedEncryption.Api;

namespace Zaldaro.Io.Encryption.Api.Items
{
    /// <summary>
    /// An encrypted item over a stream, or over a provider that opens one.
    /// </summary>
    public class SimpleEncryptedStreamItem : IEncryptedItem
    {
        private readonly Stream _content;
        private readonly IStreamProvider _provider;

        /// <summary>
        /// An item over an open stream; the stream stays owned by the caller and is read from its start.
        /// </summary>
        public SimpleEncryptedStreamItem(string name, Stream content)
        {
            Name = name;
            _content = content ?? throw new ArgumentNullException(nameof(content));
            Attributes = new Dictionary<EncryptedItemAttribute, object>();
        }

        /// <summary>
        /// An item over content that opens a fresh stream on each read (a volume or a disk of an image).
        /// </summary>
        public SimpleEncryptedStreamItem(string name, DiscUtils.IContentProvider content)
            : this(name, new ContentStreamProvider(content ?? throw new ArgumentNullException(nameof(content))), null)
        {
        }

        public SimpleEncryptedStreamItem(string name, IStreamProvider provider, IDictionary<EncryptedItemAttribute, object> attributes)
        {
            Name = name;
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            Attributes = new Dictionary<EncryptedItemAttribute, object>(attributes ?? new Dictionary<EncryptedItemAttribute, object>());
        }

        public string Name { get; }

        public string Path { get; set; }

        public IReadOnlyDictionary<EncryptedItemAttribute, object> Attributes { get; }

        public Stream OpenStream()
        {
            if (_provider != null)
                return _provider.OpenStream();

            _content.Position = 0;
            return new NonClosingStream(_content);
        }

        private sealed class ContentStreamProvider : IStreamProvider
        {
            private readonly DiscUtils.IContentProvider _content;

            public ContentStreamProvider(DiscUtils.IContentProvider content) { _content = content; }

            public Stream OpenStream() => _content.GetStream();
        }

        /// <summary>
        /// Lets a reader dispose the stream it was given without closing the caller's stream.
        /// </summary>
        private sealed class NonClosingStream : Stream
        {
            private readonly Stream _inner;

            public NonClosingStream(Stream inner) { _inner = inner; }

            public override bool CanRead => _inner.CanRead;
            public override bool CanSeek => _inner.CanSeek;
            public override bool CanWrite => false;
            public override long Length => _inner.Length;
            public override long Position { get => _inner.Position; set => _inner.Position = value; }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);
            public override long Seek(long offset, SeekOrigin origin) => _inner.Seek(offset, origin);
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
