/*
 * Deletes the temporary files and folders a scan leaves behind, and bundles and rotates log files.
 * CleanupTempFiles first frees native modules loaded from IEF_ paths so their files are no longer
 * locked, then deletes directories and files by name pattern. Each single deletion is wrapped so
 * that a failure is logged and the rest continue. ZipLogFiles switches the process working
 * directory to the log folder so archive entries get bare names, and restores it in finally.
 * RenameExistingLog moves an existing log.txt to the first free log(n).txt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Zaldaro.Logging;
using Zaldaro.Pinvokes.SafeNative;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Utilities
{
    /// <summary>
    /// Various helpers for files
    /// </summary>
    public static class FileHelpers
    {

        /// <summary>
        /// Deletes temporaries files and folders created during directory enumeration
        /// </summary>
        public static void CleanupTempFiles(string path)
        {
            // A null path also fails Directory.Exists, so null returns here as well.
            if (!Directory.Exists(path))
                return;

            // Must run before deleting: a library the process loaded from an IEF_ path stays
            // locked, and deleting its folder would fail and only be logged.
            UnloadNativeLibraries(path);

            // Any enumeration failure, such as an unreadable subfolder during an AllDirectories
            // search, skips every remaining step and is logged once in the outer catch.
            try
            {
                string[] dirs =
                    Directory.GetDirectories(path ?? string.Empty, "IEF_*", SearchOption.AllDirectories);
                foreach (string dir in dirs)
                    try
                    {
                        Directory.Delete(dir, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("Unable to delete temporary directory: " + dir, ex);
                    }

                // Files are listed after the IEF_ folders are gone, so files inside those folders
                // are not listed again.
                string[] temps =
                    Directory.GetFiles(path ?? string.Empty, "IEF_*.tmp", SearchOption.AllDirectories);
                CleanupFiles(temps);

                // This takes any magick- prefix under path, unlike the regex filter used for the
                // program folder.
                temps = Directory.GetFiles(path ?? string.Empty, "magick-*", SearchOption.AllDirectories);
                CleanupFiles(temps);

                // ImageMagick's temporaries beside the program, matched by their regex.
                CleanupImageMagickTempFiles(AppDomain.CurrentDomain.BaseDirectory);

                // This pattern takes every .chk file under path, not only IEF_ ones.
                temps = Directory.GetFiles(path ?? string.Empty, "*.chk", SearchOption.AllDirectories);
                CleanupFiles(temps);

                // The -journal, -shm and -wal suffixes follow SQLite's sidecar file naming, so
                // these passes remove the companions of the temporary databases.
                temps = Directory.GetFiles(path ?? string.Empty, "IEF_*.tmp-journal",
                    SearchOption.AllDirectories);
                CleanupFiles(temps);

                temps = Directory.GetFiles(path ?? string.Empty, "*.tmp-shm",
                    SearchOption.AllDirectories);
                CleanupFiles(temps);
                temps = Directory.GetFiles(path ?? string.Empty, "*.tmp-wal", SearchOption.AllDirectories);
                CleanupFiles(temps);

                temps = Directory.GetFiles(path?? string.Empty, "*.tmp.db",
                    SearchOption.AllDirectories);
                CleanupFiles(temps);
                // for any VSS 
                dirs = Directory.GetDirectories(Environment.CurrentDirectory.Substring(0, 3), "HarddiskVolumeShadowCopy*",
                    SearchOption.TopDirectoryOnly);

                // The search root is the first three characters of the working directory, e.g.
                // "C:\Work" gives "C:\", and only its top level is searched.
                foreach (var tempPath in dirs)
                {
                    try
                    {
                        if (Directory.Exists(tempPath))
                            Directory.Delete(tempPath, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("Unable to delete temporary directory: " + tempPath, ex);
                    }
                }

                // Clean up temporary LogicalImage folder
                var logicalImagePath = PathHelper.CombinePaths(Environment.CurrentDirectory, "LogicalImage");
                // This resolves against the working directory, not path, and sits outside any
                // per-item try, so a failure here goes to the outer catch.
                if (Directory.Exists(logicalImagePath))
                    Directory.Delete(logicalImagePath, true);

            }
            catch (Exception ex)
            {
                Logger.Warn("Error happened while cleaning up temp files", ex);
            }
        }

        /// <summary>
        /// Each file is tried on its own; a file that cannot be deleted is logged and the loop
        /// moves on.
        /// </summary>
        public static void CleanupFiles(IEnumerable<string> files)
        {
            foreach (var path in files)
                try
                {
                    File.Delete(path);
                }
                catch (Exception ex)
                {
                    Logger.Warn("Unable to delete temporary file: " + path, ex);
                }
        }

        /// <summary>
        /// For use in unit testing. Find files that look like they are generated by ImageMagick and delete them
        /// </summary>
        /// <param name="directory">the directory to cleanup images from</param>
        public static void CleanupImageMagickTempFiles(string directory)
        {
            // The regex needs a digit right after "magick-" and then at least one letter or digit.
            // It is unanchored and tested on the full path, so "...\magick-12ab" matches and
            // "...\magick-abc" does not.
            var imageMagickTempFileRegex = new Regex(@"magick-[0-9]+[a-zA-Z0-9]+");
            CleanupFiles(Directory.GetFiles(directory ?? string.Empty, @"magick-*", SearchOption.AllDirectories)
                .Where(path => imageMagickTempFileRegex.IsMatch(path)));
        }

        public static IEnumerable<string> GetLogFiles(string folder)
        {
            // Only the folder's top level is searched; "log*txt*" covers log.txt and log(1).txt,
            // and "*.log*" covers .log files with any suffix.
            var logFileExtensions = new[] { "log*txt*", "*.log*", "*.meta" };

            // ToArray lists the files right away, so a relative folder is resolved against the
            // working directory as it was before ZipLogFiles changes it.
            return logFileExtensions.SelectMany(ext => Directory.GetFiles(folder, ext)).ToArray();
        }

        public static void ZipLogFiles(string folder)
        {

            if (string.IsNullOrEmpty(folder))
            {
                Logger.Error("Cannot zip log files to null or empty folder.");
                return;
            }

            var logFiles = GetLogFiles(folder);

            var originalDir = Directory.GetCurrentDirectory();

            try
            {
                // This changes the working directory for the whole process. Other threads see the
                // change until finally restores it.
                Directory.SetCurrentDirectory(folder);

                using (var zip = new ZipFile())
                {
                    foreach (var file in logFiles)
                    {
                        // Keeps the text after the last backslash, e.g. "logs\log.txt" gives
                        // "log.txt"; with no backslash, pos becomes 0 and the whole string is
                        // kept.
                        var pos = file.LastIndexOf("\\", StringComparison.Ordinal);
                        pos++;
                        var name = file.Substring(pos);
                        zip.AddFile(name);
                    }

                    // No archive is written when the folder has no log files.
                    if (zip.Count > 0)
                    {
                        // The working directory is now the folder itself, so a relative folder is
                        // combined with originalDir to get the right place.
                        if (!PathHelper.IsPathRooted(folder))
                        {
                            folder = PathHelper.CombinePaths(originalDir, folder);
                        }

                        var zipPath = PathHelper.CombinePaths(folder, $"logging.zip");
                        if (File.Exists(zipPath))
                        {
                            // Example: if logging.zip and logging1.zip exist, the loop tries
                            // logging1.zip and then logging2.zip, and saves to logging2.zip.
                            int i = 0;
                            do
                            {
                                zipPath = PathHelper.CombinePaths(folder, $"logging{++i}.zip");
                            } while (File.Exists(zipPath));
                        }

                        zip.Save(zipPath);
                    }
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(originalDir);
            }
        }

        /// <summary>
        /// Every path is tried, and failures are dropped without logging.
        /// </summary>
        public static void DeleteLogFiles(IEnumerable<string> filePaths)
        {
            foreach (string filePath in filePaths)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception)
                {
                    // Ignore exceptions for now
                }
            }
        }

        public static void RenameExistingLog(string path)
        {
            var logPath = Path.Combine(path, "log.txt");
            if (File.Exists(logPath))
            {
                // Example: if log(1).txt and log(2).txt exist, the loop moves past both and
                // log.txt becomes log(3).txt.
                var currentLogIndex = 2;
                var renamedLog = "log(1).txt";

                while (File.Exists(Path.Combine(path, renamedLog)))
                {
                    renamedLog = $"log({currentLogIndex++}).txt";
                }

                try
                {
                    // If the move fails, log.txt stays where it is and only an error is logged.
                    File.Move(logPath, Path.Combine(path, renamedLog));
                }
                catch (Exception e)
                {
                    Logger.Error($"Failed to rename existing log.txt in path '{path}'.", e);
                }
            }
        }


        /// <summary>
        /// Unload any private IEF native library loaded by the current process.
        /// </summary>
        private static void UnloadNativeLibraries(string path)
        {
            var modules = Process.GetCurrentProcess().Modules.Cast<ProcessModule>();
            // The prefix is built from the full path, e.g. "C:\scan" gives "C:\scan\IEF_". Modules
            // whose file lies under that prefix match, in any letter case.
            var validPath = Path.Combine(Path.GetFullPath(path), "IEF_");
            var targetModules = modules.Where(m => m.FileName.StartsWith(validPath, StringComparison.OrdinalIgnoreCase));
            foreach (var module in targetModules)
            {
                try
                {
                    // FreeLibrary is called once per matching module, using its base address as
                    // the handle.
                    kernel32.FreeLibrary(module.BaseAddress);
                }
                catch
                {
                    Logger.Warn($"Unable to unload module {module.ModuleName}. Some temporary files may be left after the scan.");
                }
            }
        }
    }
}
