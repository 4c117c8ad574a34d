// Stand-in for DiscUtils.DotNetWrapper.AndroidFileSystemFactory, from an assembly that cannot be had here.
// Extracts Android backups (.ab: "ANDROID BACKUP" header, optional AES-256 encryption with a password, optional
// zlib compression, then a tar archive) into a folder of the temporary path and opens it as a NativeFileSystem.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace DiscUtils.DotNetWrapper
{
    public class AndroidFileSystemFactory : IAndroidFileSystemFactory
    {
        private const string Magic = "ANDROID BACKUP";

        public IFileSystem TryExtractAndroidBackup(string backupPath, IFileSystem fileSystem, string password, bool keepExtractedFiles,
            string tempPath)
        {
            var file = fileSystem?.GetFile(backupPath);
            if (file == null)
            {
                Logging.Logger.Warn("No Android backup at " + backupPath);
                return null;
            }

            var target = Path.Combine(string.IsNullOrEmpty(tempPath) ? Path.GetTempPath() : tempPath, "android-backup-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var stream = file.Content.GetStream())
                using (var tar = OpenTarStream(stream, password))
                {
                    Directory.CreateDirectory(target);
                    ExtractTar(tar, target);
                }

                return new NativeFileSystem(target);
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is CryptographicException
                || ex is NotSupportedException || ex is FormatException || ex is UnauthorizedAccessException)
            {
                Logging.Logger.Warn("Unable to extract the Android backup " + backupPath, ex);
                if (!keepExtractedFiles)
                {
                    TryDeleteFolder(target);
                }

                return null;
            }
        }

        private static Stream OpenTarStream(Stream backup, string password)
        {
            if (ReadLine(backup) != Magic)
            {
                throw new InvalidDataException("Not an Android backup.");
            }

            ReadLine(backup);
            bool compressed = ReadLine(backup) == "1";
            var encryption = ReadLine(backup);
            Stream data = backup;
            if (encryption == "AES-256")
            {
                if (string.IsNullOrEmpty(password))
                {
                    throw new CryptographicException("The Android backup is encrypted and no password was given.");
                }

                var userSalt = Hex(ReadLine(backup));
                ReadLine(backup);
                int rounds = int.Parse(ReadLine(backup), System.Globalization.CultureInfo.InvariantCulture);
                var userIv = Hex(ReadLine(backup));
                var blob = Hex(ReadLine(backup));
                byte[] userKey;
                using (var kdf = new Rfc2898DeriveBytes(password, userSalt, rounds))
                {
                    userKey = kdf.GetBytes(32);
                }

                var plain = Decrypt(blob, userKey, userIv);
                int pos = 0;
                var masterIv = Field(plain, ref pos);
                var masterKey = Field(plain, ref pos);
                var aes = Aes.Create();
                aes.Key = masterKey;
                aes.IV = masterIv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                data = new CryptoStream(backup, aes.CreateDecryptor(), CryptoStreamMode.Read);
            }
            else if (encryption != "none")
            {
                throw new NotSupportedException("Android backup encryption " + encryption + " is not supported.");
            }

            if (compressed)
            {
                // zlib: a two-byte header, then deflate.
                data.ReadByte();
                data.ReadByte();
                data = new DeflateStream(data, CompressionMode.Decompress);
            }

            return data;
        }

        private static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (var decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }

        private static byte[] Field(byte[] data, ref int pos)
        {
            if (pos >= data.Length)
            {
                throw new CryptographicException("Wrong password for the Android backup.");
            }

            int length = data[pos++];
            if (pos + length > data.Length)
            {
                throw new CryptographicException("Wrong password for the Android backup.");
            }

            var value = new byte[length];
            Array.Copy(data, pos, value, 0, length);
            pos += length;
            return value;
        }

        private static void ExtractTar(Stream tar, string target)
        {
            var header = new byte[512];
            var root = Path.GetFullPath(target);
            string longName = null;
            while (ReadFully(tar, header, 512))
            {
                if (IsZeroBlock(header))
                {
                    break;
                }

                var name = longName ?? Text(header, 0, 100);
                longName = null;
                var prefix = Text(header, 345, 155);
                if (prefix.Length > 0 && Text(header, 257, 5) == "ustar")
                {
                    name = prefix + "/" + name;
                }

                long size = Octal(header, 124, 12);
                char type = (char)header[156];
                if (type == 'L')
                {
                    var nameBytes = ReadBytes(tar, size);
                    longName = Encoding.UTF8.GetString(nameBytes).TrimEnd('\0');
                    Skip(tar, Padding(size));
                    continue;
                }

                var path = SafePath(root, name);
                if (type == '5')
                {
                    if (path != null)
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                else if ((type == '0' || type == '\0' || type == '7') && path != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (var output = File.Create(path))
                    {
                        Copy(tar, output, size);
                    }

                    Skip(tar, Padding(size));
                    continue;
                }

                Skip(tar, size + Padding(size));
            }
        }

        private static string SafePath(string root, string name)
        {
            var relative = name.Replace('\\', '/').TrimStart('/');
            if (relative.Length == 0)
            {
                return null;
            }

            var full = Path.GetFullPath(Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar)));
            return full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : null;
        }

        private static long Padding(long size) => (512 - size % 512) % 512;

        private static bool IsZeroBlock(byte[] block)
        {
            foreach (var b in block)
            {
                if (b != 0)
                {
                    return false;
                }
            }

            return true;
        }

        private static string Text(byte[] data, int offset, int length)
        {
            int end = offset;
            while (end < offset + length && data[end] != 0)
            {
                end++;
            }

            return Encoding.UTF8.GetString(data, offset, end - offset);
        }

        private static long Octal(byte[] data, int offset, int length)
        {
            var text = Text(data, offset, length).Trim();
            return text.Length == 0 ? 0 : Convert.ToInt64(text, 8);
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return false;
                }

                read += n;
            }

            return true;
        }

        private static byte[] ReadBytes(Stream stream, long count)
        {
            var buffer = new byte[count];
            if (!ReadFully(stream, buffer, (int)count))
            {
                throw new EndOfStreamException("Truncated tar archive in the Android backup.");
            }

            return buffer;
        }

        private static void Copy(Stream input, Stream output, long count)
        {
            var buffer = new byte[81920];
            while (count > 0)
            {
                int n = input.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
                if (n <= 0)
                {
                    throw new EndOfStreamException("Truncated tar archive in the Android backup.");
                }

                output.Write(buffer, 0, n);
                count -= n;
            }
        }

        private static void Skip(Stream stream, long count)
        {
            var buffer = new byte[8192];
            while (count > 0)
            {
                int n = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
                if (n <= 0)
                {
                    return;
                }

                count -= n;
            }
        }

        private static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                bytes.Add((byte)b);
            }

            return Encoding.ASCII.GetString(bytes.ToArray());
        }

        private static byte[] Hex(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }

            return bytes;
        }

        private static void TryDeleteFolder(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
