// Stand-in for Zaldaro.Imager.Imaging.ImagingCompleteEventArgs, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Imaging
{
    public class ImagingCompleteEventArgs : EventArgs { }
}
