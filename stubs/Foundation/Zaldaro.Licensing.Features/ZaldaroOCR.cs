// Stand-in for Zaldaro.Licensing.Features.ZaldaroOCR, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Licensing.Features
{
    public enum ZaldaroOCR { }
}
