// Stand-in for Zaldaro.Pinvokes.SafeNative.kernel32, from an assembly that cannot be had here.
// The few kernel32 calls src makes, with this machine's equivalent where one exists.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Zaldaro.Pinvokes.SafeNative
{
    public static class kernel32
    {
        private static readonly object HibernationSync = new object();

        // Linux has no per-process hibernation switch: the state is this stand-in's own setting.
        private static bool _hibernationEnabled = true;

        /// <summary>Sets whether hibernation is allowed and returns the previous setting.</summary>
        public static bool SetHibernationState(bool enabled)
        {
            lock (HibernationSync)
            {
                var previous = _hibernationEnabled;
                _hibernationEnabled = enabled;
                return previous;
            }
        }

        /// <summary>
        /// The target of a symbolic link (this machine's reparse point), read with readlink and
        /// made absolute against the link's folder. Throws IOException when the path is no link.
        /// As on a live drive, the current folder stands for the current drive C: a relative path
        /// ('\' or '/' separated) is of that drive, and a target on it is given drive-rooted ("C:\a").
        /// </summary>
        public static string GetReparsePointTarget(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("A path is needed.", nameof(path));
            }

            path = path.Replace('\\', Path.DirectorySeparatorChar);
            var buffer = new byte[4096];
            var length = readlink(path, buffer, (IntPtr)buffer.Length).ToInt64();
            if (length < 0)
            {
                throw new IOException("Cannot read the link target of '" + path + "' (errno " + Marshal.GetLastWin32Error() + ").");
            }

            var target = Encoding.UTF8.GetString(buffer, 0, (int)length);
            if (!Path.IsPathRooted(target))
            {
                var folder = Path.GetDirectoryName(Path.GetFullPath(path)) ?? string.Empty;
                target = Path.GetFullPath(Path.Combine(folder, target));
            }

            var drive = Environment.CurrentDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if ((target + Path.DirectorySeparatorChar).StartsWith(drive, StringComparison.Ordinal))
            {
                target = "C:\\" + target.Substring(Math.Min(drive.Length, target.Length)).Replace(Path.DirectorySeparatorChar, '\\');
            }

            return target;
        }

        /// <summary>Nothing is loaded through kernel32 here, so there is nothing to free.</summary>
        public static void FreeLibrary(IntPtr module)
        {
        }

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr readlink([MarshalAs(UnmanagedType.LPStr)] string path, byte[] buffer, IntPtr bufferSize);
    }
}
