// Stand-in for Zaldaro.Contracts.DeterministicGuidFactory, from an assembly that cannot be had here.
// Name-based GUIDs (RFC 4122 version 5, SHA-1): the same text always gives the same GUID.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Zaldaro.Contracts
{
    public static class DeterministicGuidFactory
    {
        // A fixed namespace for the names hashed here.
        private static readonly Guid NamespaceId = new Guid("6ba7b811-9dad-11d1-80b4-00c04fd430c8");

        public static Guid Create(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            return CreateFromBytes(Encoding.UTF8.GetBytes(name));
        }

        /// <summary>A GUID from a name and a second value, through the value's text.</summary>
        public static Guid Create(string name, object value)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            return Create(name + "\u001f" + (value?.ToString() ?? string.Empty));
        }

        private static Guid CreateFromBytes(byte[] nameBytes)
        {
            var namespaceBytes = NamespaceId.ToByteArray();
            SwapToNetworkOrder(namespaceBytes);
            byte[] hash;
            using (var sha1 = SHA1.Create())
            {
                var data = new byte[namespaceBytes.Length + nameBytes.Length];
                Buffer.BlockCopy(namespaceBytes, 0, data, 0, namespaceBytes.Length);
                Buffer.BlockCopy(nameBytes, 0, data, namespaceBytes.Length, nameBytes.Length);
                hash = sha1.ComputeHash(data);
            }
            var guidBytes = new byte[16];
            Array.Copy(hash, guidBytes, 16);
            guidBytes[6] = (byte)((guidBytes[6] & 0x0F) | 0x50);
            guidBytes[8] = (byte)((guidBytes[8] & 0x3F) | 0x80);
            SwapToNetworkOrder(guidBytes);
            return new Guid(guidBytes);
        }

        private static void SwapToNetworkOrder(byte[] guid)
        {
            Swap(guid, 0, 3);
            Swap(guid, 1, 2);
            Swap(guid, 4, 5);
            Swap(guid, 6, 7);
        }

        private static void Swap(byte[] bytes, int a, int b)
        {
            var t = bytes[a];
            bytes[a] = bytes[b];
            bytes[b] = t;
        }
    }
}
