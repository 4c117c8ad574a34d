// Stand-in for Zaldaro.Application.Ief.Api.Search.IFileHashListOptions, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api.Search
{
    public interface IFileHashListOptions { }
}
