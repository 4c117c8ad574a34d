using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.SearchDefinitions.Backlogging
{
    /// <summary>
    /// Recognises containers by their header bytes (and, for compressed tar and cpio, the name) and
    /// queues those the definition is set to search.
    /// </summary>
    public sealed class NestedContainerManager : INestedContainerManager
    {
        private const int HeaderLength = 512;

        public IBacklogResult SetupBacklogItems(ICaseWriter caseWriter, IEnumerable<IFile> files, ISearchDefinition searchDef, ISearchInformation searchInfo)
        {
            var backlogged = new List<IFileSystemEntry>();
            var skipped = new List<IFileSystemEntry>();
            var hasError = false;
            foreach (var file in files)
            {
                try
                {
                    // An IOException on one file marks the result as having an error and moves on
                    // to the next file. Other exceptions propagate.
                    if (Detect(file, searchDef, searchInfo, null) != BacklogItem.None)
                    {
                        // A queued container is searched later as its own definition, not as a plain file now.
                        backlogged.Add(file);
                        skipped.Add(file);
                    }
                }
                catch (IOException)
                {
                    hasError = true;
                }
            }

            return new BacklogResult(backlogged, skipped) { HasError = hasError };
        }

        public BacklogItem Detect(IFile file, ISearchDefinition searchDef, ISearchInformation searchInfo, string tempFolderPath)
        {
            var wanted = searchDef.BacklogItems;
            // A definition that wants no containers, or a file without content, is never opened.
            if (wanted == BacklogItem.None || file?.Content == null)
            {
                return BacklogItem.None;
            }

            var header = new byte[HeaderLength];
            int read;
            using (var stream = file.Content.GetStream())
            {
                read = 0;
                int n;
                // Stream.Read may return fewer bytes than asked, so reading loops until 512 bytes
                // or end of stream. For a shorter file, read stays below 512 and the checks never
                // look past it.
                while (read < header.Length && (n = stream.Read(header, read, header.Length - read)) > 0)
                {
                    read += n;
                }
            }

            var kind = Kind(header, read, file.Name ?? string.Empty);
            // BacklogItem is used as flags: a kind is returned only if all of its bits are wanted.
            // None gives None either way.
            return (kind & wanted) == kind ? kind : BacklogItem.None;
        }

        private static BacklogItem Kind(byte[] header, int length, string name)
        {
            var lowerName = name.ToLowerInvariant();
            if (StartsWith(header, length, 0x50, 0x4B, 0x03, 0x04))
            {
                return BacklogItem.Zip;
            }
            if (StartsWith(header, length, 0x1F, 0x8B))
            {
                // Gzip alone cannot tell a compressed tar or cpio, so the lower-cased file name
                // decides between them. Any other gzip stays GZip.
                if (lowerName.EndsWith(".tar.gz") || lowerName.EndsWith(".tgz"))
                {
                    return BacklogItem.TarGz;
                }
                return lowerName.EndsWith(".cpio.gz") ? BacklogItem.CpioGz : BacklogItem.GZip;
            }
            if (StartsWith(header, length, 0x37, 0x7A, 0xBC, 0xAF, 0x27, 0x1C))
            {
                return BacklogItem.SevenZip;
            }
            if (StartsWith(header, length, Encoding.ASCII.GetBytes("Rar!\x1A\x07")))
            {
                return BacklogItem.Rar;
            }
            if (StartsWith(header, length, Encoding.ASCII.GetBytes("ANDROID BACKUP\n")))
            {
                return BacklogItem.AndroidBackup;
            }
            if (StartsWith(header, length, Encoding.ASCII.GetBytes("07070")))
            {
                return BacklogItem.Cpio;
            }
            // POSIX tar puts "ustar" at offset 257. Five bytes from there need 257 + 5 = 262 bytes
            // read.
            if (length >= 262 && Encoding.ASCII.GetString(header, 257, 5) == "ustar")
            {
                return BacklogItem.Tar;
            }
            return BacklogItem.None;
        }

        private static bool StartsWith(byte[] header, int length, params byte[] magic)
        {
            return length >= magic.Length && magic.Select((b, i) => header[i] == b).All(x => x);
        }
    }
}
