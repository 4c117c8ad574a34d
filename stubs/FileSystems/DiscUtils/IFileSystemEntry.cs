// Stand-in for DiscUtils.IFileSystemEntry, from an assembly that cannot be had here.
using System.Collections.Generic;
using System.IO;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace DiscUtils
{
    public interface IFileSystemEntry
    {
        /// <summary>The full path within the file system.</summary>
        string Path { get; }

        string Name { get; }

        string FriendlyName { get; }

        bool IsDirectory { get; }

        FileAttributes Attributes { get; }

        bool Exists();

        bool ParentExists();

        IDirectory GetParent();

        IFileSystem GetFileSystem();

        IEnumerable<ISourceAttribute> GetSourceAttributes();
    }
}
