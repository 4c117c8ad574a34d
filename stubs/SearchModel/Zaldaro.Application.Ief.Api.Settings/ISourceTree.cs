// Stand-in for Zaldaro.Application.Ief.Api.Settings.ISourceTree, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api.Settings
{
    public interface ISourceTree { }
}
