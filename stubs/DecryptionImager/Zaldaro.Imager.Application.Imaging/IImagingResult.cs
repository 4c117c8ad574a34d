// Stand-in for Zaldaro.Imager.Application.Imaging.IImagingResult, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Application.Imaging
{
    public interface IImagingResult { }
}
