// Stand-in for DiscUtils.Android.VolumeShadowSnapshots, from an assembly that cannot be had here.
// Volume shadow copies of an NTFS volume. Detect recognises the shadow-copy volume header (its identifier at
// 0x1E00); the snapshot catalogue is not read here, so a volume offers no stores.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DiscUtils.Android
{
    public class VolumeShadowSnapshots
    {
        private const long HeaderOffset = 0x1E00;

        private static readonly byte[] VssIdentifier =
        {
            0x6B, 0x87, 0x08, 0x38, 0x76, 0xC1, 0x48, 0x4E, 0xB7, 0xAE, 0x04, 0x04, 0x6E, 0x6C, 0xC7, 0x52,
        };

        private readonly Stream _volume;
        private readonly List<VssStore> _stores = new List<VssStore>();

        public VolumeShadowSnapshots(Stream volume)
        {
            _volume = volume ?? throw new ArgumentNullException(nameof(volume));
        }

        public IEnumerable<VssStore> Stores => _stores;

        public IEnumerable<string> StoreNameList => _stores.Select(s => s.Name).ToList();

        /// <summary>True when the volume carries a shadow-copy header.</summary>
        public static bool Detect(Stream volume)
        {
            if (volume == null || !volume.CanSeek || volume.Length < HeaderOffset + VssIdentifier.Length)
            {
                return false;
            }

            volume.Position = HeaderOffset;
            var buffer = new byte[VssIdentifier.Length];
            return volume.Read(buffer, 0, buffer.Length) == buffer.Length && buffer.SequenceEqual(VssIdentifier);
        }

        /// <summary>Reads the stores of the volume; none are read here (see the class comment).</summary>
        public void InitializeStores()
        {
            _stores.Clear();
            if (!Detect(_volume))
            {
                throw new InvalidDataException("The volume holds no volume shadow copies.");
            }
        }

        public Guid GetStoreId(string storeName)
        {
            return _stores.FirstOrDefault(s => s.Name == storeName)?.VssId ?? Guid.Empty;
        }

        public VssSnapshot OpenSnapshot(VssStore store)
        {
            throw new NotSupportedException("Volume shadow copy snapshots cannot be read here (store " + store?.VssId + ").");
        }

        public VssSnapshot OpenSnapShot(string storeName)
        {
            throw new NotSupportedException("Volume shadow copy snapshots cannot be read here (store " + storeName + ").");
        }
    }
}
