// Stand-in for Zaldaro.Application.Ief.Api.Search.IFileHashListOptions, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Application.Ief.Api.Search
{
    /// <summary>File hashing settings of a search, and the hashes of files to skip.</summary>
    public interface IFileHashListOptions
    {
        bool FileSkippingEnabled { get; }

        /// <summary>MD5 or SHA1 hashes (hex) of files the search leaves out.</summary>
        ICollection<string> FilesToSkip { get; }
    }
}
