// Stand-in for Zaldaro.Engine.Artifacts.Searching.EmailAddressScanner, from an assembly that cannot be had here.
// Finds e-mail addresses (ASCII, as bytes) in a buffer or a stream; each match carries its byte offset and the text
// around it (its line, at most ContextLength characters either side).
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

        /// <summary>Characters of the surrounding text taken at most on either side of an address.</summary>
        private const int ContextLength = 256;

        private const int ChunkSize = 1024 * 1024;

        // Latin-1 maps each byte to one char, so a char index is a byte offset.
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private static readonly Regex Address = new Regex(
            @"(?<![A-Za-z0-9._%+\-])[A-Za-z0-9._%+\-]{1,64}@(?:[A-Za-z0-9](?:[A-Za-z0-9\-]{0,61}[A-Za-z0-9])?\.){1,8}[A-Za-z]{2,24}(?![A-Za-z0-9\-])",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>Addresses in buffer[start, start + count), with offsets relative to buffer[0].</summary>
        public static IEnumerable<(string Address, long Offset, string Text)> Scan(byte[] buffer, int start, int count)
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
                    yield return (match.Value.ToLowerInvariant(), start + match.Index, Surrounding(text, match.Index, match.Length));
                }
            }
        }

        /// <summary>
        /// Addresses in length bytes of the stream from startOffset, read in chunks that overlap by
        /// the longest address so none is cut; each distinct (address, offset) once.
        /// </summary>
        public static IEnumerable<(string Address, long Offset, string Text)> Scan(Stream stream, long startOffset, long length, CancellationToken cancellationToken, Action onChunk = null)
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
                    long offset = position + match.Offset;
                    if (seen.Add(offset))
                    {
                        yield return (match.Address, offset, match.Text);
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

        /// <summary>The line of text[index, index + length), at most ContextLength characters either side.</summary>
        private static string Surrounding(string text, int index, int length)
        {
            int start = index;
            while (start > 0 && index - start < ContextLength && text[start - 1] != '\n' && text[start - 1] != '\r')
            {
                start--;
            }

            int end = index + length;
            while (end < text.Length && end - index - length < ContextLength && text[end] != '\n' && text[end] != '\r')
            {
                end++;
            }

            return text.Substring(start, end - start);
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
