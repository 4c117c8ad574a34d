// Stand-in for Zaldaro.Application.Ief.Api.Search.ISearchInformation, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using DiscUtils;
using Zaldaro.Application.Search.Hashing.Files;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Application.Ief.Api.Search
{
    /// <summary>What one search of one location knows while it runs: where it searches and what it has found.</summary>
    public interface ISearchInformation
    {
        IScanInformation<ISource> ScanInformation { get; }

        /// <summary>The file system searched, or null for a raw search.</summary>
        IFileSystem FileSystem { get; }

        IVolumeInfo VolumeInfo { get; }

        SourceType SourceType { get; }

        Platform Platform { get; }

        /// <summary>True when Platform is a mobile platform.</summary>
        bool IsMobile { get; }

        string EvidenceNumber { get; }

        /// <summary>The search's name: the location's friendly name unless set otherwise.</summary>
        string Name { get; }

        /// <summary>The hierarchical friendly name of the location searched.</summary>
        string InitialSource { get; }

        /// <summary>For snapshot searches: the path of each snapshot to its service name.</summary>
        IDictionary<string, string> PathToSnapshotMapping { get; }

        /// <summary>The search's file hashing settings (an IFileHashListOptions).</summary>
        FileHashListOptions FileHashListOptions { get; }

        SearchType Type { get; set; }

        /// <summary>The path being searched now.</summary>
        string Path { get; set; }

        /// <summary>The explored path of the original source, before the paths of its files and folders.</summary>
        string FileFolderSourcePrefix { get; set; }

        /// <summary>The root source of the search.</summary>
        ISource OriginalSource { get; set; }

        /// <summary>The source being searched now.</summary>
        ISource CurrentSource { get; set; }

        Zaldaro.Model.Case.ICaseInfo CaseInfo { get; set; }

        IScan Scan { get; set; }

        /// <summary>True when the scan has explored a source at this path.</summary>
        bool SourceExists(string path);

        ISource GetSourceByPath(string path);

        /// <summary>The display form of a path inside this search: the initial source, then the path.</summary>
        string FormatSourceString(string path);
    }
}
