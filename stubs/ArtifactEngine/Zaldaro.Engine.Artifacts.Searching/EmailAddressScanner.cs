// Stand-in for Zaldaro.Engine.Artifacts.Searching.EmailAddressScanner, from an assembly that cannot be had here.
// Finds e-mail addresses (ASCII, as bytes) in a buffer or a stream; each match carries its byte offset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public static class EmailAddressScanner
    {
        /// <summary>Longest address matched: 64 local characters, '@', 253 domain characters.</summary>
        public const int MaxAddressLength = 318;

        private const int ChunkSize = 1024 * 1024;

        // Latin-1 maps each byte to one char, so a char index is a byte offset.
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private static readonly Regex Address = new Regex(
            @"(?<![A-Za-z0-9._%+\-])[A-Za-z0-9._%+\-]{1,64}@(?:[A-Za-z0-9](?:[A-Za-z0-9\-]{0,61}[A-Za-z0-9])?\.){1,8}[A-Za-z]{2,24}(?![A-Za-z0-9\-])",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>Addresses in buffer[start, start + count), with offsets relative to buffer[0].</summary>
        public static IEnumerable<KeyValuePair<string, long>> Scan(byte[] buffer, int start, int count)
        {
            if (buffer == null)
            {
                yield break;
            }

            start = Math.Max(0, start);
            count = Math.Max(0, Math.Min(count, buffer.Length - start));
            var text = Latin1.GetString(buffer, start, count);
            foreach (Match match in Address.Matches(text))
            {
                if (IsPlausible(match.Value))
                {
                    yield return new KeyValuePair<string, long>(match.Value.ToLowerInvariant(), start + match.Index);
                }
            }
        }

        /// <summary>
        /// Addresses in length bytes of the stream from startOffset, read in chunks that overlap by
        /// the longest address so none is cut; each distinct (address, offset) once.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, long>> Scan(Stream stream, long startOffset, long length, CancellationToken cancellationToken, Action onChunk = null)
        {
            if (stream == null || !stream.CanRead || length <= 0)
            {
                yield break;
            }

            var seen = new HashSet<long>();
            var buffer = new byte[ChunkSize + MaxAddressLength];
            long position = startOffset;
            long end = startOffset + length;
            while (position < end)
            {
                cancellationToken.ThrowIfCancellationRequested();
                int wanted = (int)Math.Min(buffer.Length, end - position);
                if (stream.CanSeek)
                {
                    stream.Seek(position, SeekOrigin.Begin);
                }

                int read = ReadFully(stream, buffer, wanted);
                if (read <= 0)
                {
                    yield break;
                }

                foreach (var match in Scan(buffer, 0, read))
                {
                    long offset = position + match.Value;
                    if (seen.Add(offset))
                    {
                        yield return new KeyValuePair<string, long>(match.Key, offset);
                    }
                }

                onChunk?.Invoke();
                if (read < wanted || position + read >= end || !stream.CanSeek)
                {
                    yield break;
                }

                position += read - MaxAddressLength;
            }
        }

        private static int ReadFully(Stream stream, byte[] buffer, int count)
        {
            int total = 0;
            while (total < count)
            {
                int read = stream.Read(buffer, total, count - total);
                if (read <= 0)
                {
                    break;
                }

                total += read;
            }

            return total;
        }

        private static bool IsPlausible(string address)
        {
            int at = address.IndexOf('@');
            return at > 0 && !address.StartsWith(".") && !address.Contains("..") && address[at - 1] != '.';
        }
    }
}
