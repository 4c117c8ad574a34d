// Stand-in for DiscUtils.Zip.ZipArchiveReader, from an assembly that cannot be had here.
// Reads the entries of a zip archive (central directory, Zip64 sizes, stored and deflated data) from a seekable
// stream, with the framework's DeflateStream only.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace DiscUtils.Zip
{
    public sealed class ZipArchiveReader : IDisposable
    {
        private const uint EndOfCentralDirectorySignature = 0x06054b50;
        private const uint Zip64LocatorSignature = 0x07064b50;
        private const uint Zip64EndSignature = 0x06064b50;
        private const uint CentralHeaderSignature = 0x02014b50;
        private const uint LocalHeaderSignature = 0x04034b50;

        private static readonly Encoding LegacyEncoding = GetLegacyEncoding();

        private readonly Stream _stream;
        private readonly bool _ownsStream;
        private readonly object _gate = new object();

        public ZipArchiveReader(Stream stream, bool ownsStream)
        {
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));
            if (!stream.CanSeek)
            {
                throw new ArgumentException("A seekable stream is required.", nameof(stream));
            }

            _ownsStream = ownsStream;
            Entries = ReadCentralDirectory();
        }

        public IReadOnlyList<ZipArchiveReaderEntry> Entries { get; }

        /// <summary>True when the stream starts with a zip local header or holds an end-of-central-directory record.</summary>
        public static bool IsZip(Stream stream)
        {
            var header = new byte[4];
            stream.Position = 0;
            return stream.Read(header, 0, 4) == 4 && BitConverter.ToUInt32(header, 0) == LocalHeaderSignature;
        }

        /// <summary>Opens a stream of the entry's uncompressed data (read into memory).</summary>
        public Stream Open(ZipArchiveReaderEntry entry)
        {
            byte[] compressed;
            lock (_gate)
            {
                _stream.Position = entry.LocalHeaderOffset;
                var header = ReadBytes(30);
                if (BitConverter.ToUInt32(header, 0) != LocalHeaderSignature)
                {
                    throw new InvalidDataException("Bad local header for zip entry " + entry.FullName);
                }

                int nameLength = BitConverter.ToUInt16(header, 26);
                int extraLength = BitConverter.ToUInt16(header, 28);
                _stream.Position = entry.LocalHeaderOffset + 30 + nameLength + extraLength;
                if (entry.CompressedLength > int.MaxValue)
                {
                    throw new NotSupportedException("Zip entries over 2 GB are not supported: " + entry.FullName);
                }

                compressed = ReadBytes((int)entry.CompressedLength);
            }

            switch (entry.Method)
            {
                case 0:
                    return new MemoryStream(compressed, false);
                case 8:
                    using (var deflate = new DeflateStream(new MemoryStream(compressed), CompressionMode.Decompress))
                    {
                        var output = new MemoryStream();
                        deflate.CopyTo(output);
                        output.Position = 0;
                        return output;
                    }

                default:
                    throw new NotSupportedException("Zip compression method " + entry.Method + " is not supported (" + entry.FullName + ").");
            }
        }

        public void Dispose()
        {
            if (_ownsStream)
            {
                _stream.Dispose();
            }
        }

        private List<ZipArchiveReaderEntry> ReadCentralDirectory()
        {
            long length = _stream.Length;
            int tailLength = (int)Math.Min(length, 65557);
            _stream.Position = length - tailLength;
            var tail = ReadBytes(tailLength);
            int eocd = -1;
            for (int i = tail.Length - 22; i >= 0; i--)
            {
                if (BitConverter.ToUInt32(tail, i) == EndOfCentralDirectorySignature)
                {
                    eocd = i;
                    break;
                }
            }

            if (eocd < 0)
            {
                throw new InvalidDataException("Not a zip archive: no end of central directory.");
            }

            long entryCount = BitConverter.ToUInt16(tail, eocd + 10);
            long directoryOffset = BitConverter.ToUInt32(tail, eocd + 16);
            long eocdPosition = length - tailLength + eocd;
            if ((entryCount == 0xFFFF || directoryOffset == 0xFFFFFFFF) && eocdPosition >= 20)
            {
                _stream.Position = eocdPosition - 20;
                var locator = ReadBytes(20);
                if (BitConverter.ToUInt32(locator, 0) == Zip64LocatorSignature)
                {
                    _stream.Position = (long)BitConverter.ToUInt64(locator, 8);
                    var zip64 = ReadBytes(56);
                    if (BitConverter.ToUInt32(zip64, 0) == Zip64EndSignature)
                    {
                        entryCount = (long)BitConverter.ToUInt64(zip64, 32);
                        directoryOffset = (long)BitConverter.ToUInt64(zip64, 48);
                    }
                }
            }

            var entries = new List<ZipArchiveReaderEntry>();
            _stream.Position = directoryOffset;
            for (long n = 0; n < entryCount; n++)
            {
                var header = ReadBytes(46);
                if (BitConverter.ToUInt32(header, 0) != CentralHeaderSignature)
                {
                    throw new InvalidDataException("Bad central directory entry in zip archive.");
                }

                ushort flags = BitConverter.ToUInt16(header, 8);
                ushort method = BitConverter.ToUInt16(header, 10);
                ushort dosTime = BitConverter.ToUInt16(header, 12);
                ushort dosDate = BitConverter.ToUInt16(header, 14);
                long compressedSize = BitConverter.ToUInt32(header, 20);
                long size = BitConverter.ToUInt32(header, 24);
                int nameLength = BitConverter.ToUInt16(header, 28);
                int extraLength = BitConverter.ToUInt16(header, 30);
                int commentLength = BitConverter.ToUInt16(header, 32);
                long localOffset = BitConverter.ToUInt32(header, 42);
                var nameBytes = ReadBytes(nameLength);
                var extra = ReadBytes(extraLength);
                _stream.Position += commentLength;

                var encoding = (flags & 0x0800) != 0 ? Encoding.UTF8 : LegacyEncoding;
                var name = encoding.GetString(nameBytes);
                ReadZip64Extra(extra, ref size, ref compressedSize, ref localOffset);
                entries.Add(new ZipArchiveReaderEntry(name, method, size, compressedSize, localOffset, DosToDateTime(dosDate, dosTime),
                    (flags & 0x0001) != 0));
            }

            return entries;
        }

        private static void ReadZip64Extra(byte[] extra, ref long size, ref long compressedSize, ref long localOffset)
        {
            int i = 0;
            while (i + 4 <= extra.Length)
            {
                ushort id = BitConverter.ToUInt16(extra, i);
                ushort dataLength = BitConverter.ToUInt16(extra, i + 2);
                if (id == 0x0001)
                {
                    int p = i + 4;
                    if (size == 0xFFFFFFFF && p + 8 <= extra.Length)
                    {
                        size = (long)BitConverter.ToUInt64(extra, p);
                        p += 8;
                    }

                    if (compressedSize == 0xFFFFFFFF && p + 8 <= extra.Length)
                    {
                        compressedSize = (long)BitConverter.ToUInt64(extra, p);
                        p += 8;
                    }

                    if (localOffset == 0xFFFFFFFF && p + 8 <= extra.Length)
                    {
                        localOffset = (long)BitConverter.ToUInt64(extra, p);
                    }

                    return;
                }

                i += 4 + dataLength;
            }
        }

        private static DateTime DosToDateTime(ushort date, ushort time)
        {
            try
            {
                return new DateTime(1980 + (date >> 9), Math.Max(1, (date >> 5) & 0x0F), Math.Max(1, date & 0x1F),
                    time >> 11, (time >> 5) & 0x3F, Math.Min(59, (time & 0x1F) * 2), DateTimeKind.Local);
            }
            catch (ArgumentOutOfRangeException)
            {
                return DateTime.MinValue;
            }
        }

        private static Encoding GetLegacyEncoding()
        {
            try
            {
                return Encoding.GetEncoding(437);
            }
            catch (Exception)
            {
                return Encoding.GetEncoding(28591);
            }
        }

        private byte[] ReadBytes(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException("Unexpected end of zip archive.");
                }

                read += n;
            }

            return buffer;
        }
    }
}
