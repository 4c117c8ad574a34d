// Stand-in for Zaldaro.Application.Ief.Api.FileHashType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api
{
    public enum FileHashType { }
}
