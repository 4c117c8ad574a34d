// Stand-in for Zaldaro.Licensing.Features.ZaldaroOCR, from an assembly that cannot be had here.
// The OCR licence feature: never licensed here.
using System;

namespace Zaldaro.Licensing.Features
{
    public static class ZaldaroOCR
    {
        public static bool IsLicensed => false;
    }
}
