// Stand-in for DiscUtils.Images.VirtualMachines.Vmdk.VmdkFilenameHelper, from an assembly that cannot be had here.
using System.IO;
using System.Text.RegularExpressions;

namespace DiscUtils.Images.VirtualMachines.Vmdk
{
    public static class VmdkFilenameHelper
    {
        private static readonly Regex ExtentSuffix = new Regex(@"-(s\d{3}|f\d{3}|flat|delta|sesparse)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// The descriptor of a VMDK extent file: "disk-s001.vmdk" or "disk-flat.vmdk" gives "disk.vmdk" in the same
        /// folder; any other name is given back as it is.
        /// </summary>
        public static string ConvertToDescriptorPath(string extentPath)
        {
            if (string.IsNullOrEmpty(extentPath))
            {
                return extentPath;
            }

            var name = Path.GetFileNameWithoutExtension(extentPath);
            var stripped = ExtentSuffix.Replace(name, string.Empty);
            if (stripped == name)
            {
                return extentPath;
            }

            return Path.Combine(Path.GetDirectoryName(extentPath) ?? string.Empty, stripped + Path.GetExtension(extentPath));
        }
    }
}
