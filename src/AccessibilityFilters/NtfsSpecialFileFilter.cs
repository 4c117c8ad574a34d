/*
 * On NTFS file systems only, rejects the volume's metadata files, such as $MFT, $LogFile and
 * $Extend, when they sit at the root rather than inside a Folder. Names are compared in upper case
 * on both sides, so the check ignores case. Sources on other file systems, and sources whose
 * parent ID is empty, always pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using DiscUtils;
using DiscUtils.FileSystems.Ntfs;

namespace Zaldaro.Engine.Common.AccessibilityFilters
{
    public class NtfsSpecialFileFilter : IAccessibleFilter
    {
        /// <summary>
        /// This name is also one of the entries in the special-file set below.
        /// </summary>
        internal const string ExtendFolder = "$Extend";

        /// <summary>
        /// Entries are stored upper-cased, and lookups upper-case the source name, so "$mft" and
        /// "$MFT" both match.
        /// </summary>
        static readonly HashSet<string> InaccessibleSpecialRootFiles =
            new HashSet<string>(
                new string[]
                {
                    "$MFT", "$MFTMirr", "$LogFile",
                    "$Volume", "$AttrDef",
                    "$Bitmap", "$Boot", "$BadClus", "$Secure",
                    "$UpCase",
                    ExtendFolder,
                }
                    .Select(x => x.ToUpper()));

        public bool IsAccessible(ISource? parent, ISource? source, ISourceManager sourceManager, IFileSystem? fileSystem)
        {
            Contract.RequireNotNull(source, nameof(source));
            Contract.RequireNotNull(sourceManager, nameof(sourceManager));

            // Any file system that is not NTFS, including a null one, passes every source.
            if (fileSystem is not INtfsFileSystem)
            {
                return true;
            }

            // A source with an empty parent ID is accepted before its name is checked.
            if (source.ParentSourceId == Axiom.Model.Case.Api.TypeId.Types.SourceTypeId.Empty)
            {
                return true;
            }

            if (IsRootSpecialFile(parent, source))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts a null parent, or a parent of any type other than Folder (for example a
        /// FileSystem source), as the root.
        /// </summary>
        static bool IsRootSource(ISource? source)
        {
            return source == null || source.SourceType != SourceType.Folder;
        }

        /// <summary>
        /// Example: parent of type FileSystem with FriendlyValue "$Bitmap" becomes "$BITMAP", which
        /// is in the set, so this returns true and IsAccessible returns false. The same name under
        /// a Folder parent is accepted.
        /// </summary>
        static bool IsRootSpecialFile(ISource? parent, ISource source)
        {
            if (!IsRootSource(parent))
            {
                return false;
            }

            string upperValue = source.FriendlyValue.ToUpper();

            return InaccessibleSpecialRootFiles.Contains(upperValue);
        }
    }
}
