// Stand-in for DiscUtils.Lvm.DriveUtilities, from an assembly that cannot be had here.
// How drive letters and volume labels are shown.
namespace DiscUtils.Lvm
{
    public static class DriveUtilities
    {
        /// <summary>"[C:]" for a drive letter; empty when there is none.</summary>
        public static string FormatDriveLabel(string driveLetter)
        {
            return string.IsNullOrWhiteSpace(driveLetter) ? string.Empty : "[" + driveLetter.Trim().TrimEnd(':', '\\') + ":]";
        }

        /// <summary>The volume label and the drive label, e.g. "System [C:]"; "Volume" when both are empty.</summary>
        public static string FormatVolumeFriendlyName(string volumeLabel, string driveLetter)
        {
            var name = ((volumeLabel ?? string.Empty).Trim() + " " + FormatDriveLabel(driveLetter)).Trim();
            return name.Length == 0 ? "Volume" : name;
        }
    }
}
