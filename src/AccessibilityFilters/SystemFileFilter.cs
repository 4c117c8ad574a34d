/*
 * On NTFS only, rejects the paging, hibernation and swap files when their parent is not a Folder.
 * Sources on other file systems and sources with an empty parent ID are accepted.
 */
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using DiscUtils;
using DiscUtils.FileSystems.Ntfs;

namespace Zaldaro.Engine.Common.AccessibilityFilters
{
    public class SystemFileFilter : IAccessibleFilter
    {
        /// <summary>
        /// Uses the default comparer, so FriendlyValue must match these lower-case names exactly.
        /// </summary>
        private static readonly HashSet<string> Names = new HashSet<string>() {"pagefile.sys", "hiberfil.sys", "swapfile.sys"};
        public bool IsAccessible(ISource? parent, ISource source, ISourceManager sourceManager, IFileSystem? fileSystem)
        {
            Contract.RequireNotNull(source, nameof(source));

            if (fileSystem is not INtfsFileSystem)
            {
                return true;
            }

            // && binds tighter than ||. A source is accepted when its parent ID is empty or its
            // parent is a Folder. A null parent therefore counts as the root, and the name check
            // goes ahead.
            if (source.ParentSourceId == Axiom.Model.Case.Api.TypeId.Types.SourceTypeId.Empty || parent != null && parent.SourceType == SourceType.Folder)
            {
                return true;
            }

            return !Names.Contains(source.FriendlyValue);
        }
    }
}
