// Stand-in for Zaldaro.Imager.Imaging.RawImagingRunner, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Devices.Plugins.Drive.Components;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// Writes a raw image (&lt;name&gt;.dd) of a device of this machine: a file device is copied byte for
    /// byte; a folder device, or the files and folders chosen on a device, go into a FAT file system
    /// on an MBR disk image. The stored hashes are those of the data written.
    /// </summary>
    public sealed class RawImagingRunner : IImagingRunner
    {
        public IReadOnlyList<WrittenImage> WriteImage(IDevice device, string outputFolder, string imageName, CancellationToken cancellationToken)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            if (string.IsNullOrEmpty(outputFolder))
                throw new ArgumentException("No output folder for the image.", nameof(outputFolder));

            Directory.CreateDirectory(outputFolder);
            var name = string.IsNullOrWhiteSpace(imageName) ? Path.GetFileName(device.Name.TrimEnd('/', '\\')) : imageName;
            if (string.IsNullOrEmpty(name))
                name = "image";
            var imagePath = Path.Combine(outputFolder, string.Concat(name.Split(Path.GetInvalidFileNameChars())) + ".dd");

            var components = device.Components.OfType<FilesAndFoldersComponent>().ToList();
            if (components.Count > 0)
            {
                FatImageWriter.Write(imagePath, SelectedEntries(device.Name, components), name, cancellationToken);
                return new[] { new WrittenImage(imagePath, ImageHasher.HashFile(imagePath, cancellationToken)) };
            }

            if (File.Exists(device.Name))
                return new[] { new WrittenImage(imagePath, CopyFile(device.Name, imagePath, cancellationToken)) };

            if (Directory.Exists(device.Name))
            {
                FatImageWriter.Write(imagePath, FatImageWriter.FolderContent(device.Name, string.Empty).ToList(), name, cancellationToken);
                return new[] { new WrittenImage(imagePath, ImageHasher.HashFile(imagePath, cancellationToken)) };
            }

            throw new FileNotFoundException($"The device {device.Name} is neither a file nor a folder of this machine.", device.Name);
        }

        private static IReadOnlyCollection<FatImageWriter.Entry> SelectedEntries(string root, IEnumerable<FilesAndFoldersComponent> components)
        {
            var entries = new List<FatImageWriter.Entry>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            void Add(string sourcePath, string relative)
            {
                var parts = relative.Replace('/', '\\').Trim('\\').Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                // Parent folders first, as folders of the image.
                for (int i = 1; i < parts.Length; i++)
                {
                    var parentImagePath = string.Join("\\", parts.Take(i));
                    if (seen.Add(parentImagePath))
                        entries.Add(new FatImageWriter.Entry(Path.Combine(new[] { root }.Concat(parts.Take(i)).ToArray()), parentImagePath));
                }
                var imagePath = string.Join("\\", parts);
                if (seen.Add(imagePath))
                    entries.Add(new FatImageWriter.Entry(sourcePath, imagePath));
            }

            foreach (var component in components)
            {
                foreach (var folder in component.Folders)
                {
                    var source = Resolve(root, folder);
                    Add(source, folder);
                    foreach (var entry in FatImageWriter.FolderContent(source, folder.Replace('/', '\\').Trim('\\')))
                    {
                        if (seen.Add(entry.ImagePath))
                            entries.Add(entry);
                    }
                }
                foreach (var file in component.Files)
                    Add(Resolve(root, file), file);
            }
            return entries;
        }

        private static string Resolve(string root, string relative)
        {
            return Path.IsPathRooted(relative) ? relative : Path.Combine(root, relative.Replace('\\', Path.DirectorySeparatorChar));
        }

        private static IReadOnlyDictionary<string, string> CopyFile(string source, string target, CancellationToken cancellationToken)
        {
            using (var hasher = new ImageHasher())
            using (var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var output = new FileStream(target, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                var buffer = new byte[1024 * 1024];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    hasher.Add(buffer, read);
                    output.Write(buffer, 0, read);
                }
                return hasher.Finish();
            }
        }
    }
}
