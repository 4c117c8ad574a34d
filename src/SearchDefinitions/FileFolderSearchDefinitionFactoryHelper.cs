/*
 * Builds a device that limits imaging to chosen files and folders. It lists the attached devices
 * once, takes the first whose name starts with a path's root, sorts each existing path into files
 * or folders, and attaches them all as one FilesAndFoldersComponent through the component mutator.
 * Paths that are neither an existing file nor an existing folder are left out.
 */
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Devices.Plugins.Drive.Components;
using Zaldaro.Logging;
using Zaldaro.Threading.Tasks;
using Zaldaro.Utilities.FileSystem;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <inheritdoc />
    public class FileFolderSearchDefinitionFactoryHelper : IFileFolderSearchDefinitionFactoryHelper
    {
        private readonly IQueryDevices _deviceQuerier;
        private readonly IDeviceComponentMutator _deviceComponentMutator;

        public FileFolderSearchDefinitionFactoryHelper(IQueryDevices deviceQuerier, IDeviceComponentMutator deviceComponentMutator)
        {
            _deviceQuerier = deviceQuerier;
            _deviceComponentMutator = deviceComponentMutator;
        }

        public IDevice GetFileFolderDevice(IEnumerable<string> filePaths)
        {
            IDevice device = null;
            // Devices are queried once, with no cancellation, and the list is reused for every
            // path.
            var devices = _deviceQuerier.GetDevices(new CancellationTokenWrapper(CancellationToken.None)).ToList();
            var files = new List<string>();
            var folders = new List<string>();
            var components = new List<IDeviceComponent>();
            foreach (var path in filePaths)
            {
                var root = GetRoot(path);
                // The first path whose root matches a device decides the device; later paths are
                // not checked against it, so paths on other roots still go into the component.
                if (root != null && device == null)
                {
                    device = devices.FirstOrDefault(x => x.Name.StartsWith(root, System.StringComparison.InvariantCultureIgnoreCase));
                }
                var absolutPath = GetAbsolutePath(path);

                // Paths of two characters or fewer have no absolute form here, and File.Exists and
                // Directory.Exists return false for null, so such paths are skipped.
                if (File.Exists(absolutPath))
                {
                    files.Add(PathHelper.RemoveBase(absolutPath));
                }
                else if (Directory.Exists(absolutPath))
                {
                    folders.Add(PathHelper.RemoveBase(absolutPath));
                }

            }
            components.Add(new FilesAndFoldersComponent(files, folders));
            // Without a matching device the component is not applied; the error is logged and the
            // caller gets null.
            if (device == null)
            {
                Logger.Error("Unable to find device.", null);
                return null;
            }
            return _deviceComponentMutator.MutateComponents(device, components);
        }

        /// <summary>
        /// Gives the prefix matched against device names: "\\server\share\dir" gives
        /// "\\server\share", "d:\x" gives "D:", and a relative path gives the first two characters
        /// of its combination with the current directory, such as "C:".
        /// </summary>
        private static string GetRoot(string filePath)
        {
            if (filePath.Length <= 2)
            {
                return null;
            }

            if (filePath.StartsWith(@"\\"))
            {
                var index = filePath.IndexOf(@"\", 2, System.StringComparison.Ordinal);
                if (index >= 0)
                {
                    index = filePath.IndexOf(@"\", index + 1, System.StringComparison.Ordinal);
                    if (index < 0)
                    {
                        // When nothing follows the share, the whole path is the root.
                        index = filePath.Length;
                    }
                }
                return filePath.Substring(0, index);
            }
            // Drive letters are uppercased, but device matching ignores case anyway.
            if (filePath[1] == ':')
            {
                return filePath.Substring(0, 2).ToUpper();
            }
            var path = System.IO.Path.Combine(System.Environment.CurrentDirectory, filePath);

            return path.Substring(0, 2);
        }

        /// <summary>
        /// Drive-letter and UNC paths are returned as given; any other path is combined with the
        /// process's current directory.
        /// </summary>
        private static string GetAbsolutePath(string filePath)
        {
            if (filePath.Length <= 2)
            {
                return null;
            }

            if (filePath.StartsWith(@"\\") || filePath[1] == ':')
            {
                return filePath;
            }
            return System.IO.Path.Combine(System.Environment.CurrentDirectory, filePath);
        }
    }
}
