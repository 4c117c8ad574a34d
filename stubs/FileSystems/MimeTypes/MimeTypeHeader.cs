// Stand-in for MimeTypes.MimeTypeHeader, from an assembly that cannot be had here.
// A header-byte signature of a file type: the bytes at an offset, and the MIME type they mean.
namespace MimeTypes
{
    public sealed class MimeTypeHeader
    {
        public MimeTypeHeader(string mimeType, int offset, params byte[] signature)
        {
            MimeType = mimeType;
            Offset = offset;
            Signature = signature;
            Header = new byte[offset + signature.Length];
            signature.CopyTo(Header, offset);
        }

        public string MimeType { get; }

        public int Offset { get; }

        public byte[] Signature { get; }

        /// <summary>The bytes to read from the start of a file to test this signature (offset included).</summary>
        public byte[] Header { get; }

        public bool Matches(byte[] bytes)
        {
            if (bytes == null || bytes.Length < Offset + Signature.Length)
            {
                return false;
            }

            for (int i = 0; i < Signature.Length; i++)
            {
                if (bytes[Offset + i] != Signature[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
