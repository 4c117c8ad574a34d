// Stand-in for Zaldaro.Utilities.Helpers.PathHelper, from an assembly that cannot be had here.
// Path text helpers that accept both '\' and '/' as separators, so Windows-style paths work here too.
using System;
using System.IO;
using System.Text;

namespace Zaldaro.Utilities.Helpers
{
    public static class PathHelper
    {
        private static readonly char[] Separators = { '\\', '/' };

        /// <summary>
        /// Joins two paths with one separator: the one the inputs already use ('\' or '/'),
        /// else '\', as engine paths use. An empty part gives the other unchanged.
        /// </summary>
        public static string CombinePaths(this string first, string second)
        {
            if (string.IsNullOrEmpty(first))
            {
                return second ?? string.Empty;
            }

            if (string.IsNullOrEmpty(second))
            {
                return first;
            }

            return Join(first, ChooseSeparator(first, second), second);
        }

        /// <summary>Joins the parts with the given separator, one separator between each two.</summary>
        public static string CombinePaths(string first, char separator, params string[] rest)
        {
            var result = first ?? string.Empty;
            foreach (var part in rest ?? new string[0])
            {
                if (string.IsNullOrEmpty(part))
                {
                    continue;
                }

                result = result.Length == 0 ? part : Join(result, separator, part);
            }

            return result;
        }

        /// <summary>The last element of the path (after the last '\' or '/').</summary>
        public static string GetFileFromPath(this string path)
        {
            return GetFileFromPath(path, Separators);
        }

        /// <summary>The last element of the path, ignoring trailing separators ("" for an empty path).</summary>
        public static string GetPossibleFilename(this string path)
        {
            return GetFileFromPath((path ?? string.Empty).TrimEnd(Separators), Separators);
        }

        /// <summary>The last element of the path (after the last given separator).</summary>
        public static string GetFileFromPath(this string path, char separator)
        {
            return GetFileFromPath(path, new[] { separator });
        }

        /// <summary>The path without its last element and the separator before it; "" when there is none.</summary>
        public static string GetDirectoryFromPath(this string path)
        {
            return GetDirectoryFromPath(path, Separators);
        }

        public static string GetDirectoryFromPath(this string path, char separator)
        {
            return GetDirectoryFromPath(path, new[] { separator });
        }

        /// <summary>The elements of the path, without empty ones.</summary>
        public static string[] SplitPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return new string[0];
            }

            return path.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The extension of the last element, with its dot ("" when there is none).</summary>
        public static string GetExtension(string path)
        {
            var name = GetFileFromPath(path);
            var dot = name.LastIndexOf('.');
            return dot < 0 ? string.Empty : name.Substring(dot);
        }

        public static string GetFileNameWithoutExtension(this string path)
        {
            var name = GetFileFromPath(path);
            var dot = name.LastIndexOf('.');
            return dot <= 0 ? name : name.Substring(0, dot);
        }

        /// <summary>True for "/x", "\x", "\\server\share" and "C:\x" (and "C:").</summary>
        public static bool IsPathRooted(string path)
        {
            return GetRootLength(path) > 0;
        }

        /// <summary>True when the path is nothing but a root (or empty): "", "\", "/", "C:", "C:\".</summary>
        public static bool IsRootPath(string path, char separator)
        {
            if (string.IsNullOrEmpty(path))
            {
                return true;
            }

            var trimmed = path.Trim(separator);
            if (trimmed.Length == 0)
            {
                return true;
            }

            return trimmed.Length == 2 && char.IsLetter(trimmed[0]) && trimmed[1] == ':';
        }

        /// <summary>The root of the path: "C:\", "\\server\share\", "/" or "" for a relative path.</summary>
        public static string GetPathBase(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : path.Substring(0, GetRootLength(path));
        }

        /// <summary>The path without its root (see GetPathBase).</summary>
        public static string RemoveBase(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : path.Substring(GetRootLength(path));
        }

        /// <summary>
        /// The path relative to the base directory when it lies under it (compared without regard
        /// to case or separator kind); otherwise the path unchanged.
        /// </summary>
        public static string SimpleMakeRelativePath(string path, string baseDirectory)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(baseDirectory))
            {
                return path;
            }

            var normalizedPath = Normalize(path);
            var normalizedBase = Normalize(baseDirectory).TrimEnd('/');
            if (normalizedBase.Length == 0)
            {
                return path.TrimStart(Separators);
            }

            if (normalizedPath.StartsWith(normalizedBase, StringComparison.OrdinalIgnoreCase) &&
                (normalizedPath.Length == normalizedBase.Length || normalizedPath[normalizedBase.Length] == '/'))
            {
                return path.Substring(normalizedBase.Length).TrimStart(Separators);
            }

            return path;
        }

        /// <summary>The name with every character that Windows forbids in a file name replaced by '_'.</summary>
        public static string LegalizeWindowsFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            const string forbidden = "<>:\"/\\|?*";
            var builder = new StringBuilder(fileName.Length);
            foreach (var c in fileName)
            {
                builder.Append(c < 32 || forbidden.IndexOf(c) >= 0 ? '_' : c);
            }

            return builder.ToString().TrimEnd(' ');
        }

        /// <summary>
        /// directory + name + extension, or, when a file or folder of that name exists,
        /// name + " (n)" + extension for the first free n.
        /// </summary>
        public static string GetUniqueFilePath(string directory, string fileName, string extension)
        {
            extension = extension ?? string.Empty;
            if (extension.Length > 0 && extension[0] != '.')
            {
                extension = "." + extension;
            }

            var candidate = CombinePaths(directory, fileName + extension);
            var n = 1;
            while (File.Exists(candidate) || Directory.Exists(candidate))
            {
                candidate = CombinePaths(directory, fileName + " (" + n++ + ")" + extension);
            }

            return candidate;
        }

        private static string Join(string first, char separator, string second)
        {
            var head = first.TrimEnd(separator, '\\', '/');
            if (head.Length == 0)
            {
                // first was only separators (a root such as "/"): keep it as the root.
                head = first.Substring(0, 1);
                return head + second.TrimStart(separator, '\\', '/');
            }

            return head + separator + second.TrimStart(separator, '\\', '/');
        }

        private static char ChooseSeparator(string first, string second)
        {
            var hasBackslash = first.IndexOf('\\') >= 0 || second.IndexOf('\\') >= 0;
            var hasSlash = first.IndexOf('/') >= 0 || second.IndexOf('/') >= 0;
            if (hasBackslash && !hasSlash)
            {
                return '\\';
            }

            if (hasSlash && !hasBackslash)
            {
                return '/';
            }

            if (hasSlash && hasBackslash)
            {
                // Mixed: follow the first part's last separator.
                return first.LastIndexOf('\\') > first.LastIndexOf('/') ? '\\' : '/';
            }

            return '\\';
        }

        private static string GetFileFromPath(string path, char[] separators)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            var index = path.LastIndexOfAny(separators);
            return index < 0 ? path : path.Substring(index + 1);
        }

        private static string GetDirectoryFromPath(string path, char[] separators)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            var index = path.LastIndexOfAny(separators);
            if (index < 0)
            {
                return string.Empty;
            }

            // "/file" gives "/", so a file at the root keeps a usable directory.
            return index == 0 ? path.Substring(0, 1) : path.Substring(0, index);
        }

        private static int GetRootLength(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return 0;
            }

            if (path.Length >= 2 && char.IsLetter(path[0]) && path[1] == ':')
            {
                return path.Length >= 3 && (path[2] == '\\' || path[2] == '/') ? 3 : 2;
            }

            if (path.StartsWith(@"\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal))
            {
                // \\server\share\ : the server and the share belong to the root.
                var serverEnd = path.IndexOfAny(Separators, 2);
                if (serverEnd < 0)
                {
                    return path.Length;
                }

                var shareEnd = path.IndexOfAny(Separators, serverEnd + 1);
                return shareEnd < 0 ? path.Length : shareEnd + 1;
            }

            return path[0] == '\\' || path[0] == '/' ? 1 : 0;
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/');
        }
    }
}
