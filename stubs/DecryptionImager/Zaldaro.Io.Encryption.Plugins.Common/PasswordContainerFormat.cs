// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.PasswordContainerFormat, from an assembly that cannot be had here.
// The container the stand-in plugins recognise: a header, then data encrypted with AES-256-CBC under a key
// derived from the password with PBKDF2 (Rfc2898DeriveBytes); an HMAC-SHA256 of the header detects a wrong password.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    /// <summary>
    /// Reads and writes password containers. Layout: magic "ZCRYPT01" (8 bytes), PBKDF2 iterations
    /// (int32 LE), salt (16), IV (16), plain length (int64 LE), HMAC-SHA256 of the preceding 52 bytes
    /// under the derived MAC key (32), then the ciphertext.
    /// </summary>
    public static class PasswordContainerFormat
    {
        public const int HeaderLength = 84;
        public const int DefaultIterations = 20000;
        private const int SaltLength = 16;
        private const int IvLength = 16;
        private const int CheckOffset = 52;
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("ZCRYPT01");

        /// <summary>
        /// The header of a container.
        /// </summary>
        public sealed class Header
        {
            internal byte[] Bytes;
            public int Iterations { get; internal set; }
            public byte[] Salt { get; internal set; }
            public byte[] Iv { get; internal set; }
            public long PlainLength { get; internal set; }
        }

        /// <summary>
        /// Encrypts all of <paramref name="plain"/> into <paramref name="output"/> as a container.
        /// </summary>
        public static void Encrypt(Stream plain, Stream output, string password, int iterations = DefaultIterations)
        {
            if (password == null)
                throw new ArgumentNullException(nameof(password));
            var salt = RandomBytes(SaltLength);
            var iv = RandomBytes(IvLength);
            long plainLength = plain.CanSeek ? plain.Length - plain.Position : -1;
            if (plainLength < 0)
            {
                var buffered = new MemoryStream();
                plain.CopyTo(buffered);
                buffered.Position = 0;
                plain = buffered;
                plainLength = buffered.Length;
            }

            var header = new byte[HeaderLength];
            Buffer.BlockCopy(Magic, 0, header, 0, Magic.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(iterations), 0, header, 8, 4);
            Buffer.BlockCopy(salt, 0, header, 12, SaltLength);
            Buffer.BlockCopy(iv, 0, header, 28, IvLength);
            Buffer.BlockCopy(BitConverter.GetBytes(plainLength), 0, header, 44, 8);

            DeriveKeys(password, salt, iterations, out var aesKey, out var macKey);
            var check = ComputeCheck(macKey, header);
            Buffer.BlockCopy(check, 0, header, CheckOffset, check.Length);
            output.Write(header, 0, header.Length);

            using (var aes = CreateAes())
            using (var encryptor = aes.CreateEncryptor(aesKey, iv))
            {
                var crypto = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
                plain.CopyTo(crypto);
                crypto.FlushFinalBlock();
            }
        }

        /// <summary>
        /// Reads the header at the stream's position; null when the data is not a container.
        /// </summary>
        public static Header ReadHeader(Stream stream)
        {
            var bytes = new byte[HeaderLength];
            int total = 0;
            int read;
            while (total < HeaderLength && (read = stream.Read(bytes, total, HeaderLength - total)) > 0)
                total += read;
            if (total < HeaderLength)
                return null;
            for (int i = 0; i < Magic.Length; i++)
            {
                if (bytes[i] != Magic[i])
                    return null;
            }

            var header = new Header
            {
                Bytes = bytes,
                Iterations = BitConverter.ToInt32(bytes, 8),
                Salt = Slice(bytes, 12, SaltLength),
                Iv = Slice(bytes, 28, IvLength),
                PlainLength = BitConverter.ToInt64(bytes, 44)
            };
            return header.Iterations > 0 && header.PlainLength >= 0 ? header : null;
        }

        /// <summary>
        /// True when the password opens the container of this header; gives the AES key.
        /// </summary>
        public static bool TryPassword(Header header, string password, out byte[] aesKey)
        {
            DeriveKeys(password ?? string.Empty, header.Salt, header.Iterations, out aesKey, out var macKey);
            var expected = ComputeCheck(macKey, header.Bytes);
            int difference = 0;
            for (int i = 0; i < expected.Length; i++)
                difference |= expected[i] ^ header.Bytes[CheckOffset + i];
            if (difference == 0)
                return true;
            aesKey = null;
            return false;
        }

        /// <summary>
        /// Decrypts the ciphertext that follows the header (the stream positioned just after it).
        /// </summary>
        public static void Decrypt(Stream afterHeader, Stream output, Header header, byte[] aesKey, Action<double> progress, CancellationToken cancellationToken)
        {
            using (var aes = CreateAes())
            using (var decryptor = aes.CreateDecryptor(aesKey, header.Iv))
            {
                var crypto = new CryptoStream(afterHeader, decryptor, CryptoStreamMode.Read);
                var buffer = new byte[1024 * 1024];
                long written = 0;
                int read;
                while (written < header.PlainLength && (read = crypto.Read(buffer, 0, buffer.Length)) > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    int count = (int)Math.Min(read, header.PlainLength - written);
                    output.Write(buffer, 0, count);
                    written += count;
                    progress?.Invoke(header.PlainLength == 0 ? 1 : (double)written / header.PlainLength);
                }
                if (written != header.PlainLength)
                    throw new InvalidDataException($"The container holds {written} bytes, its header says {header.PlainLength}.");
            }
        }

        private static void DeriveKeys(string password, byte[] salt, int iterations, out byte[] aesKey, out byte[] macKey)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, iterations))
            {
                aesKey = pbkdf2.GetBytes(32);
                macKey = pbkdf2.GetBytes(32);
            }
        }

        private static byte[] ComputeCheck(byte[] macKey, byte[] header)
        {
            using (var hmac = new HMACSHA256(macKey))
                return hmac.ComputeHash(header, 0, CheckOffset);
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.KeySize = 256;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        private static byte[] RandomBytes(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return bytes;
        }

        private static byte[] Slice(byte[] bytes, int offset, int length)
        {
            var slice = new byte[length];
            Buffer.BlockCopy(bytes, offset, slice, 0, length);
            return slice;
        }
    }
}
