// Stand-in for DiscUtils.IosBackup.BinaryPlist, from an assembly that cannot be had here.
// Reads a top-level boolean of a binary property list (bplist00): the trailer, the offset table, the root
// dictionary's keys and values.
using System;
using System.Text;

namespace DiscUtils.IosBackup
{
    public static class BinaryPlist
    {
        /// <summary>The boolean value of a key of the root dictionary; null when it is absent or not a boolean.</summary>
        public static bool? ReadBoolean(byte[] data, string key)
        {
            if (data == null || data.Length < 40 || Encoding.ASCII.GetString(data, 0, 6) != "bplist")
            {
                return null;
            }

            int trailer = data.Length - 32;
            int offsetSize = data[trailer + 6];
            int refSize = data[trailer + 7];
            long objectCount = ReadBigEndian(data, trailer + 8, 8);
            long rootObject = ReadBigEndian(data, trailer + 16, 8);
            long offsetTable = ReadBigEndian(data, trailer + 24, 8);

            long ObjectOffset(long index) => ReadBigEndian(data, (int)(offsetTable + index * offsetSize), offsetSize);

            if (rootObject >= objectCount)
            {
                return null;
            }

            int root = (int)ObjectOffset(rootObject);
            int marker = data[root];
            if ((marker & 0xF0) != 0xD0)
            {
                return null;
            }

            int count = marker & 0x0F;
            int position = root + 1;
            if (count == 0x0F)
            {
                int intMarker = data[position];
                int intSize = 1 << (intMarker & 0x0F);
                count = (int)ReadBigEndian(data, position + 1, intSize);
                position += 1 + intSize;
            }

            for (int i = 0; i < count; i++)
            {
                long keyRef = ReadBigEndian(data, position + i * refSize, refSize);
                long valueRef = ReadBigEndian(data, position + (count + i) * refSize, refSize);
                if (ReadAsciiString(data, (int)ObjectOffset(keyRef)) == key)
                {
                    int value = data[(int)ObjectOffset(valueRef)];
                    return value == 0x09 ? true : value == 0x08 ? false : (bool?)null;
                }
            }

            return null;
        }

        private static string ReadAsciiString(byte[] data, int offset)
        {
            int marker = data[offset];
            if ((marker & 0xF0) != 0x50)
            {
                return null;
            }

            int length = marker & 0x0F;
            int start = offset + 1;
            if (length == 0x0F)
            {
                int intSize = 1 << (data[start] & 0x0F);
                length = (int)ReadBigEndian(data, start + 1, intSize);
                start += 1 + intSize;
            }

            return Encoding.ASCII.GetString(data, start, length);
        }

        private static long ReadBigEndian(byte[] data, int offset, int size)
        {
            long value = 0;
            for (int i = 0; i < size; i++)
            {
                value = (value << 8) | data[offset + i];
            }

            return value;
        }
    }
}
