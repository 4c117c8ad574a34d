/*
 * Treats every source of certain listed types as inaccessible, whatever its parent or file system.
 */
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using DiscUtils;

namespace Zaldaro.Engine.Common.AccessibilityFilters
{
    public class InaccessibleSourceTypeFilter : IAccessibleFilter
    {
        /// <summary>
        /// Sources of any of these five types are rejected; every other type, such as Folder,
        /// passes.
        /// </summary>
        static readonly IReadOnlyList<SourceType> InaccessibleTypes = new List<SourceType>
        {
            SourceType.File,
            SourceType.FileSystem,
            SourceType.SourceContainerOnDisk,
            SourceType.ChunkOfData,
            SourceType.RawMemory,
        };

        /// <summary>
        /// The source must not be null. All with != means "type not in the list". For example, File
        /// gives false and Folder gives true.
        /// </summary>
        public bool IsAccessible(ISource? parent, ISource source, ISourceManager sourceManager, IFileSystem? fileSystem)
        {
            Contract.RequireNotNull(source, nameof(source));
            return InaccessibleTypes.All(sourceType => sourceType != source.SourceType);
        }
    }
}
