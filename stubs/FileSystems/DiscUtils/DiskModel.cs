// Stand-in for DiscUtils.DiskModel, from an assembly that cannot be had here.
// The disk model of a raw disk image: one physical drive (device id 0), its volumes as the public DiscUtils
// packages find them (MBR or GPT partitions, or the whole disk), and the NTFS and FAT file systems on them.
// The running system's model has no drives: this machine's disks are not read.
extern alias LtrDiscUtils;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DiscUtils.DotNetWrapper;
using DiscUtils.DriveUtilities;
using DiscUtils.FileSystems.Fat;
using DiscUtils.FileSystems.Ntfs;
using Zaldaro.Io.Filesystems.Api;
using Ltr = LtrDiscUtils::DiscUtils;

namespace DiscUtils
{
    public class DiskModel : IDiskModel
    {
        private static readonly object SetupGate = new object();
        private static bool _registered;

        private readonly List<IPhysicalDrive> _drives = new List<IPhysicalDrive>();
        private readonly Dictionary<int, DiskImage> _disks = new Dictionary<int, DiskImage>();
        private readonly Dictionary<int, IList<string>> _partitionLabels = new Dictionary<int, IList<string>>();
        private readonly Dictionary<int, IList<ILogicalVolumeInfo>> _volumesByDrive = new Dictionary<int, IList<ILogicalVolumeInfo>>();

        private DiskModel()
        {
        }

        /// <summary>The model of this machine: no drive is read; drive letters open as folders.</summary>
        public static DiskModel RunningSystem { get; } = new DiskModel();

        public bool IsValid => _drives.Count > 0;

        public IEnumerable<IPhysicalDrive> PhysicalDrives => _drives;

        public IDictionary<int, IList<ILogicalVolumeInfo>> PhysicalDiskToLogicalVolumeMap => _volumesByDrive;

        public IEnumerable<ILogicalVolumeInfo> NotMappedLogicalVolumes => Enumerable.Empty<ILogicalVolumeInfo>();

        /// <summary>Reads the partition table and volumes of a raw image; a model with IsValid false if it cannot be read.</summary>
        public static DiskModel FromImage(string imagePath)
        {
            var model = new DiskModel();
            if (string.IsNullOrWhiteSpace(imagePath) || !File.Exists(imagePath))
            {
                Logging.Logger.Warn("No disk image at " + imagePath);
                return model;
            }

            EnsureRegistered();
            try
            {
                model.Load(Path.GetFullPath(imagePath));
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is NotSupportedException
                || ex is ArgumentException || ex is InvalidOperationException || ex is UnauthorizedAccessException)
            {
                Logging.Logger.Error("Unable to read the disk image " + imagePath, ex);
                return new DiskModel();
            }

            return model;
        }

        public IPhysicalDrive GetPhysicalDriveFromId(int deviceId)
        {
            return _drives.FirstOrDefault(d => d.DeviceId == deviceId);
        }

        public IVirtualDisk GetPhysicalDiskModel(int deviceId)
        {
            if (!_disks.TryGetValue(deviceId, out var disk))
            {
                throw new ArgumentException("No physical disk #" + deviceId + " in the disk model.", nameof(deviceId));
            }

            return disk;
        }

        public ILogicalVolumeInfo GetVolumeInfo(string volumeId)
        {
            return _volumesByDrive.Values.SelectMany(v => v).FirstOrDefault(v => v.Identity == volumeId);
        }

        public IEnumerable<FileSystemInfo> GetFileSystems(string volumeId)
        {
            if (!(GetVolumeInfo(volumeId) is DiskVolume volume))
            {
                return Enumerable.Empty<FileSystemInfo>();
            }

            IList<Ltr.FileSystemInfo> found;
            using (var stream = volume.Content.GetStream())
            {
                try
                {
                    found = Ltr.FileSystemManager.DetectFileSystems(stream);
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is NotSupportedException)
                {
                    Logging.Logger.Warn("Unable to detect file systems on " + volume.DescName, ex);
                    return Enumerable.Empty<FileSystemInfo>();
                }
            }

            return found.Select(info => new FileSystemInfo(info.Name, info.Description, v => OpenFileSystem(info, v ?? volume))).ToList();
        }

        public string GetPartitionLabelOf(IPhysicalDrive drive, int partitionNumber)
        {
            if (drive == null || !_partitionLabels.TryGetValue(drive.DeviceId, out var labels)
                || partitionNumber < 1 || partitionNumber > labels.Count)
            {
                return string.Empty;
            }

            return labels[partitionNumber - 1];
        }

        /// <summary>A file system over the folder a drive letter is mounted at (X:\).</summary>
        public IFileSystem OpenNativeFilesystemForDriveLetter(char driveLetter)
        {
            return new NativeFileSystem(char.ToUpperInvariant(driveLetter) + ":\\");
        }

        private static IFileSystem OpenFileSystem(Ltr.FileSystemInfo info, IVolumeInfo volume)
        {
            var stream = volume.Content.GetStream();
            try
            {
                var opened = info.Open(stream);
                switch (opened)
                {
                    case Ltr.Ntfs.NtfsFileSystem ntfs:
                        return new NtfsFileSystem(ntfs, stream);
                    case Ltr.Fat.FatFileSystem fat:
                        return new FatFileSystem(fat, stream);
                    default:
                        return new DiscFileSystemAdapter(opened, stream);
                }
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        private static void EnsureRegistered()
        {
            lock (SetupGate)
            {
                if (_registered)
                {
                    return;
                }

                Ltr.Setup.SetupHelper.RegisterAssembly(typeof(Ltr.Ntfs.NtfsFileSystem).Assembly);
                Ltr.Setup.SetupHelper.RegisterAssembly(typeof(Ltr.Fat.FatFileSystem).Assembly);
                _registered = true;
            }
        }

        private void Load(string imagePath)
        {
            const int deviceId = 0;
            var labels = new List<string>();
            var volumes = new List<ILogicalVolumeInfo>();
            DiskImage image;
            using (var file = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var disk = new Ltr.Raw.Disk(file, Ltr.Streams.Ownership.None))
            {
                int bytesPerSector = disk.Geometry?.BytesPerSector ?? 512;
                bool partitioned = disk.IsPartitioned;
                image = new DiskImage(imagePath, partitioned, bytesPerSector);
                if (partitioned)
                {
                    int n = 1;
                    foreach (var partition in disk.Partitions.Partitions)
                    {
                        var name = (partition as Ltr.Partitions.GuidPartitionInfo)?.Name;
                        labels.Add(string.IsNullOrWhiteSpace(name) ? "Partition " + n : name.Trim());
                        n++;
                    }
                }

                var manager = new Ltr.VolumeManager(disk);
                int number = 1;
                foreach (var volume in manager.GetLogicalVolumes())
                {
                    long offset = volume.PhysicalStartSector * bytesPerSector;
                    var desc = partitioned
                        ? (number <= labels.Count ? labels[number - 1] : "Partition " + number)
                        : Path.GetFileName(imagePath);
                    volumes.Add(new DiskVolume(image, volume.Identity, desc, offset, volume.Length));
                    number++;
                }
            }

            _disks[deviceId] = image;
            _drives.Add(new PhysicalDrive(deviceId, "PhysicalDrive" + deviceId + " (" + Path.GetFileName(imagePath) + ")"));
            _partitionLabels[deviceId] = labels;
            _volumesByDrive[deviceId] = volumes;
        }
    }
}
